using System;
using Xunit;

public class DeviceTests {
	[Fact]
	public void TheHouseDoorTakesThePlayerOutOnItsTriggerAndItsFloaterBringsThePlayerBackIn() {
		// The inside door's tap point, as `screen` lists it once the intro is over.
		string log = StartGameTests.Run(StartGameTests.TempPrefs(), "frames 300\nclick LoadingBarButton\nframes 900\ntap 833.4 330.1\nframes 600\nscreen\n"
			+ "tap 5.2 214.0\nframes 600\nscreen\nclick DOOR\nframes 600\nscreen\n"
			+ "click ChatButton\ntype UI Root/InventoryPopup/PopupPanel/Content/Tabs/ChatTab/Content/UsernameContent/Input Sandy Beach\nscreen UI Root/InventoryPopup\nquit\n");
		string[] screens = log.Split("world Playerhouse\n");
		Assert.Equal(3, screens.Length);
		Assert.Contains("world Entity BUILDING_DOOR(Clone) tile 40 34 tap 5.2 214.0", screens[1]);
		Assert.Contains("world World\n", screens[1]);
		Assert.Contains("world Entity Door tile 34 44", screens[1]);
		Assert.Contains("ui UI Root/FloaterObjects/Anchor_Center/DOOR [click]", screens[1]);
		Assert.Contains("UsernameContent/Input [input \"Sandy Beach\"]", screens[2]);
	}
}
