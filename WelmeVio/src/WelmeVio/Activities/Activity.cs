using System;

namespace WelmeVio.Activities
{
	/// <summary>
	/// A piece of work that people can follow: started, given details, ended with a status.
	/// </summary>
	[Serializable]
	public class Activity
	{
		private string key;
		private string description;
		private ActivityStatus status;
		private object detail;

		public Activity(string key, string description)
		{
			this.key = key;
			this.description = description;
		}

		public string Key { get { return key; } }

		public string Description { get { return description; } }

		public ActivityStatus Status { get { return status; } }

		public object Detail { get { return detail; } set { detail = value; } }

		public void Start()
		{
			status = ActivityStatus.Running;
		}

		public void End(ActivityStatus status)
		{
			this.status = status;
		}
	}
}
