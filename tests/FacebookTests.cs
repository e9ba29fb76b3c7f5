using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FacebookTests
{
	[Fact]
	public void LoginReadsProfileFriendsAndScoresOnlyForASignedInUser()
	{
		FB.TestReset();
		World.NewInstall(withServer: false);
		GameObject root = Boot.OpeningScene().gameObject;
		World.Run(2);

		// Signed out: login leaves the player out, so the result screen keeps its login button (!FB.IsLoggedIn).
		FacebookManager.LoginFacebook();
		World.Run(3);
		Assert.False(FB.IsLoggedIn);
		Assert.Null(FacebookManager.Profile);

		// Five friends post their race scores, each signed in on this game.
		var friends = new[] { ("2", "Binh Tran"), ("3", "Chi Le"), ("4", "Dung Pham"), ("5", "Em Vo"), ("6", "Giang Do") };
		int[] friendScores = { 300, 900, 100, 500, 700 };
		for (int i = 0; i < friends.Length; i++)
		{
			FB.TestSignIn(friends[i].Item1, friends[i].Item2);
			root.SendMessage("UpdateScoresFB", friendScores[i], SendMessageOptions.RequireReceiver);
			World.Run(2);
		}

		FB.TestSignIn("1", "An Nguyen", friends);
		FacebookManager.LoginFacebook();
		Assert.True(World.RunUntil(() => FacebookManager.Scores != null && !FacebookManager.IsLoadingScore, 20));
		Assert.Equal("An", FacebookManager.UserName);
		Assert.Equal(new[] { "2", "3", "4", "5", "6" }, FacebookManager.Friends.Select(f => FacebookUtils.GetObjectFromEntry(f, "id")));

		// The player's score after a map is posted and read back by QueryScores.
		root.SendMessage("UpdateScoresFB", 600, SendMessageOptions.RequireReceiver);
		World.Run(2);
		root.SendMessage("QueryScores", null, SendMessageOptions.RequireReceiver);
		Assert.True(World.RunUntil(() => !FacebookManager.IsLoadingScore, 20));
		Assert.Equal(6, FacebookManager.Scores.Count);
		Assert.Equal(600, FacebookManager.HighScore);

		List<object> top5 = FacebookManager.GetTop5EntryScrore();
		Assert.Equal(new[] { 900, 700, 600, 500, 300 }, top5.Select(e => System.Convert.ToInt32(FacebookUtils.GetObjectFromEntry(e, "score"))));
		Assert.Equal(new[] { "3", "6", "1", "5", "2" }, top5.Select(FacebookUtils.GetIDFromEntry));
		Assert.NotNull(FacebookManager.AvatarFB);
		Assert.Empty(PlayerLoop.Errors);
	}
}
