/*
 * Defines the string keys for navigation menu items and two menu group labels; every key equals
 * its own constant's name.
 */
namespace TeltaLor.Navigation
{
	public class NavigationMenuItemKeys
	{
		/// <summary>
		/// Because of nameof, each value is the identifier's text, so DemandLimits holds
		/// "DemandLimits" and renaming a constant changes its key.
		/// </summary>
		public const string Now = nameof(Now);
		public const string Control = nameof(Control);
		public const string Costing = nameof(Costing);
		public const string Energy = nameof(Energy);
		public const string Thermal = nameof(Thermal);
		public const string Solar = nameof(Solar);
		public const string Notifications = nameof(Notifications);
		public const string Storage = nameof(Storage);
		public const string DemandLimits = nameof(DemandLimits);
		public const string DemandPriorities = nameof(DemandPriorities);
		public const string Scheduling = nameof(Scheduling);
		public const string ElectricVehicles = nameof(ElectricVehicles);

		public class Groups
		{
			public Groups() { }

			/// <summary>
			/// These are static readonly rather than const because they come from the resource
			/// class, so they are read once, when Groups is initialized.
			/// </summary>
			public readonly static string Advanced = TeltaLor.Resources.AppResource.Advanced;
			public readonly static string Standard = TeltaLor.Resources.AppResource.Standard;
		}
	}
}
