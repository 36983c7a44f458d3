using UnityEngine;
using Xunit;

public class PlayerTests {
	[Fact]
	public void SprintDrainsStaminaUntilTheSprintStops() {
		Play.Level();
		Player player = Play.Get<Player>("Player");
		Play.Do("hold Sprint", "axis Vertical 1", "wait 1");
		Assert.True(player.isSprinting);
		Assert.Contains("Breath: heavy-breathing", Play.Output());
		Play.Do("wait 4.5");
		Assert.False(player.isSprinting);
	}
}
