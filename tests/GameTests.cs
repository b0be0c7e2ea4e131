using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	StringWriter output = new StringWriter();

	public GameTests(){
		PlayerPrefs.DeleteAll();
		AudioListener.pause = false;
		Application.hasQuit = false;
		foreach(FieldInfo f in typeof(Constants).GetFields().Where(f => f.FieldType.IsValueType)){
			f.SetValue(null, System.Activator.CreateInstance(f.FieldType));
		}
		System.Console.SetOut(output);
		Example.Setup();
	}

	string Run(params string[] lines){
		output.GetStringBuilder().Clear();
		foreach(string line in lines) Example.Command(line);
		return output.ToString();
	}

	PlayerControl Play(int level, float coinX = -9){
		PlayerPrefs.SetInt("CurrentLevel", level);
		Run("scene GamePlay");
		CoinManager coins = GameObject.Find("Player").GetComponent<CoinManager>();
		coins.spawnPoints = new[] { new Vector2(coinX, -1.8f) };
		Run("wait 0.05");
		coins.spawnPoints = new[] { new Vector2(-9, -1.8f) };
		return coins.GetComponent<PlayerControl>();
	}

	[Fact]
	public void PlayerRunsFacingItsWayAndStandsIdleWhenLetGo(){
		PlayerControl player = Play(1);
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		Run("right", "wait 0.5");
		Assert.Equal(5, body.velocity.x);
		Assert.Equal(2.5, player.transform.position.x, 0.1);
		Assert.Equal(-1, player.transform.localScale.x);
		Assert.Equal("run", player.spineAnim.state.GetCurrent(0));
		Run("left", "wait 0.1");
		Assert.Equal(-5, body.velocity.x);
		Assert.Equal(1, player.transform.localScale.x);
		Run("stop", "wait 0.1");
		Assert.Equal(0, body.velocity.x);
		Assert.Equal("idle", player.spineAnim.state.GetCurrent(0));
	}

	[Theory, InlineData(1, 15, 0.5f), InlineData(2, 25, 0.5f), InlineData(3, 50, 0.5f), InlineData(4, 125, 0.5f), InlineData(5, 15, 0f)]
	public void ProgressBarEasesTowardScoreOverTarget(int level, int score, float fill){
		Play(level);
		Constants.score = score;
		Image image = GameObject.Find("Filler").GetComponent<Image>();
		Run("wait 0.01");
		Assert.Equal(fill / 2, image.fillAmount, 0.001);
		Run("wait 0.5");
		Assert.Equal(fill, image.fillAmount, 0.001);
	}

	[Fact]
	public void ShadowsStopAtTenAndTheTenthReplaysThePath(){
		Play(1);
		Constants.lastPos = new Vector2(-9, -1.8f);
		Constants.totalShadows = 10;
		Constants.totalCoin = 2;
		Assert.DoesNotContain("Shadows", Run("wait 0.1"));
		Constants.totalShadows = 9;
		Run("wait 1.2");
		Assert.True(GameObject.Find("Shadows10"));
		Assert.True(Constants.isPauseInstant);
	}
}
