#region Using directives

using System.Windows.Forms;

#endregion

namespace CopyAssist.Controls
{
    partial class DirectoryControlWithActionBarCustomized
    {
    }
}
