using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void PacketsTakeTheWireClosestToTheirAngleAndStopAtTheTarget ()
	{
		// Level 1: packets at -20, -40 and -60 degrees; receiver 2 lies at -20, receiver 3 at -40.
		// Wired to receiver 3 first, it still gets the -40 packet, not the first one.
		GameEngine engine = Play (1, "1-3", "1-2");
		Assert.Equal (-40f, Assert.Single (engine.GetPacketsAtElement (Receiver (engine, 3))).angle);
		Assert.Equal (-20f, Assert.Single (engine.GetPacketsAtElement (Receiver (engine, 2))).angle);

		engine.gameObject.SendMessage ("Update");
		Assert.Equal (1, ((Transmitter)Element (engine, 1)).informationAvailable);
		Assert.Equal (1, Receiver (engine, 3).informationRecieved);
	}

	[Fact]
	public void TooFewPacketsServeTheEarlierWireFirst ()
	{
		// Level 2: transmitter 1 holds 2 packets; receiver 3 needs 2, receiver 4 needs 1.
		GameEngine engine = Play (2, "1-4", "1-3");
		Assert.Equal (1, Receiver (engine, 4).informationRecieved);
		Assert.Equal (1, Receiver (engine, 3).informationRecieved);

		engine = Play (2, "1-3", "1-4");
		Assert.Equal (2, Receiver (engine, 3).informationRecieved);
		Assert.Equal (0, Receiver (engine, 4).informationRecieved);
	}

	[Fact]
	public void LevelCompletesOnlyWhenEveryReceiverHasItsTarget ()
	{
		GameEngine engine = Play (1, "1-2");
		Assert.False (engine.levelComplete);
		Assert.False (PlayerController.IsLevelComplete (DataController.GetLevelForID (1)));

		Wire (engine, "1-3");
		engine.gameObject.SendMessage ("Update");
		Assert.True (engine.levelComplete);
		Assert.True (PlayerController.IsLevelComplete (DataController.GetLevelForID (1)));
	}
}
