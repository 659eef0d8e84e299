// Stand-in for ChartboostSDK.CBLocation (the Chartboost ads plug-in): the named place in the game an ad is for.
namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name) {
			this.name = name;
		}

		public override string ToString() {
			return name;
		}
	}
}
