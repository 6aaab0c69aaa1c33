/*
 * Keeps child activities in a list guarded by a lock, so children can be added, found by key and
 * enumerated from different threads; each add returns the new child for the caller to start and
 * end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelmeVio.Activities
{
	/// <summary>
	/// An activity made of activities, found by key.
	/// </summary>
	[Serializable]
	public class ActivityCollection : Activity, IEnumerable<Activity>
	{
		private readonly List<Activity> activities = new List<Activity>();

		public ActivityCollection(string key, string description)
			: base(key, description)
		{
		}

		public Activity AddActivityAtomic(string key, string description)
		{
			return Add(new Activity(key, description));
		}

		public ActivityCollection AddActivityCollection(string key, string description)
		{
			return (ActivityCollection)Add(new ActivityCollection(key, description));
		}

		private Activity Add(Activity activity)
		{
			lock (activities)
				activities.Add(activity);
			return activity;
		}

		/// <summary>
		/// The activity added under the key; null when there is none.
		/// </summary>
		public Activity this[string key]
		{
			get
			{
				// Find returns the first match, so under a duplicate key the earliest added
				// activity wins.
				lock (activities)
					return activities.Find(activity => activity.Key == key);
			}
		}

		public IEnumerator<Activity> GetEnumerator()
		{
			// Hands out an enumerator over a copy taken under the lock, so adds made during
			// enumeration do not disturb it.
			lock (activities)
				return new List<Activity>(activities).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
