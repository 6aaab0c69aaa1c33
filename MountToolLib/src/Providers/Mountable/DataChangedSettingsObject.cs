using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using WelmeVio.Settings;

namespace MountToolLib.Providers.Mountable
{
	/// <summary>
	/// A settings object which can generate events to indicate when something changes.
	/// Changes are implemented as an override of OnDataChanged() by further descendants.  In mountable
	/// descendants, OnDataChanged() is called whenever Mount/Unmount change the mount state.
	/// </summary>
	[Serializable()]
	[ClassSetting( ClassSectionType.MemoryOnly)]
	public class DataChangedSettingsObject : SettingsBase
	{
		/// <summary>
		/// Protected constructor for use by descendants only.
		/// </summary>
		protected DataChangedSettingsObject() : base()
		{
		}

		/// <summary>
		/// Constructor used internally to deserialize a stream of bytes into an object.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand,SerializationFormatter=true)]
		public DataChangedSettingsObject(SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Called on the object when its state has changed.
		/// </summary>
		protected virtual void OnDataChanged()
		{
            // Call the oft used static member instead of constructing an instance
            // of the class when it's not really required!
            MountToolConfiguration.GetDataChangedActor().DataChangedAction();
        }

	}
}
