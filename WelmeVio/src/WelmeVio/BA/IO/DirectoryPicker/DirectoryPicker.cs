/*
 * Shows roots as nodes whose Tag holds their Path. A folder starts with one untagged placeholder
 * child, so it can be expanded, and Fill swaps that placeholder for the real children when the
 * folder is first expanded. After each user tick, the FileSelections are cleared and rebuilt from
 * the highest ticked nodes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WelmeVio.BA.BackupSelections;
using WelmeVio.Traverser;

namespace WelmeVio.BA.IO.DirectoryPicker
{
	/// <summary>
	/// A tree of folders (and files) with tick boxes, read as it is opened. Ticking an item ticks
	/// all it holds; the selections are the topmost ticked items.
	/// </summary>
	public class DirectoryPicker : TreeView
	{
		private FileSelections selections = new FileSelections();
		private DirectoryPickerDisplayProperties properties;
		private bool updating;

		public DirectoryPicker()
		{
			BeforeExpand += delegate(object sender, TreeViewCancelEventArgs e) { Fill(e.Node); };
			AfterCheck += OnAfterCheck;
		}

		/// <summary>
		/// Replaces the object the picker writes into; no ticks are set from its contents here.
		/// </summary>
		public void SetUp(FileSelections fileSelections)
		{
			selections = fileSelections;
		}

		public void Populate(IEnumerable<Path> roots, DirectoryPickerDisplayProperties displayProperties)
		{
			Nodes.Clear();
			foreach (Path root in roots)
				AddLocation(root, displayProperties, false);
		}

		/// <summary>
		/// Each call replaces the display properties that Fill uses for every root, so the last
		/// call decides whether files are shown.
		/// </summary>
		public bool AddLocation(Path path, DirectoryPickerDisplayProperties displayProperties, bool selectNode)
		{
			properties = displayProperties;
			CheckBoxes = properties.ShowCheckBoxes;
			TreeNode node = NewNode(path, path.LogicalPath, true);
			Nodes.Add(node);
			if (selectNode)
				SelectedNode = node;
			return true;
		}

		/// <summary>
		/// Reads the first level of every root.
		/// </summary>
		public void EnsureAllDrivesArePopulated()
		{
			foreach (TreeNode root in Nodes)
				Fill(root);
		}

		private static TreeNode NewNode(Path path, string text, bool folder)
		{
			TreeNode node = new TreeNode(text);
			node.Tag = path;
			if (folder)
				node.Nodes.Add(new TreeNode());
			return node;
		}

		/// <summary>
		/// Replaces the placeholder of an unread folder by its folders and files.
		/// </summary>
		private void Fill(TreeNode node)
		{
			// Only a node whose single child has no Tag is unread. A read folder, a file, or a
			// folder already read as empty returns here, so each folder is read once.
			if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
				return;
			node.Nodes.Clear();
			Path path = (Path)node.Tag;
			FilesystemTraverser traverser = new FilesystemTraverser(path);
			List<TreeNode> children = new List<TreeNode>();
			foreach (Path.Component folder in traverser.GetDirectories())
				children.Add(NewNode(path.Construct(folder), folder.ToString(), true));
			if (properties.ShowFiles)
				foreach (KeyValuePair<Path.Component, FileInfo> file in traverser.GetFiles())
					children.Add(NewNode(path.Construct(file.Key), file.Key.ToString(), false));
			children.Sort((a, b) => string.CompareOrdinal(a.Text, b.Text));
			// New children take the parent's tick; updating keeps any check events from these
			// assignments out of OnAfterCheck.
			updating = true;
			foreach (TreeNode child in children)
			{
				child.Checked = node.Checked;
				node.Nodes.Add(child);
			}
			updating = false;
		}

		private void OnAfterCheck(object sender, TreeViewEventArgs e)
		{
			if (updating)
				return;
			updating = true;
			SetChecked(e.Node.Nodes, e.Node.Checked);
			// Only an uncheck walks upward, because a ticked node stands for everything under it.
			// Ticking a node never ticks its parent.
			for (TreeNode parent = e.Node.Parent; !e.Node.Checked && parent != null; parent = parent.Parent)
				parent.Checked = false;
			updating = false;
			// Rebuilt after every user change. For example, unticking C:\Data\Old under a ticked
			// C:\Data unticks C:\Data, so the selections become Old's ticked siblings. Those
			// siblings are loaded, because Data's children must be shown before Old can be
			// unticked.
			selections.Clear();
			AddTopmostChecked(Nodes);
		}

		private static void SetChecked(TreeNodeCollection nodes, bool value)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = value;
				SetChecked(node.Nodes, value);
			}
		}

		private void AddTopmostChecked(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				// Skips the placeholder of an unread folder.
				if (node.Tag == null)
					continue;
				// A ticked node's path covers all below it, so its children are not visited.
				if (node.Checked)
					selections.Select(((Path)node.Tag).LogicalPath);
				else
					AddTopmostChecked(node.Nodes);
			}
		}
	}
}
