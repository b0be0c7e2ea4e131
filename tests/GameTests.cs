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
}
