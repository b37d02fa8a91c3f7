using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
	// A board with no match: symbol (x + 2y) % 6, rows listed bottom (y 0) first.
	static readonly string[] PLAIN = { "abcdefa", "cdefabc", "efabcde", "abcdefa", "cdefabc", "efabcde", "abcdefa" };

	static Stone[][] Stones()
	{
		return Host.Field<Stone[][]>(StoneManager.GetInstance(), "stones");
	}

	/// <summary>Gives the board's stones the symbols of PLAIN with the changes given as (x, y, symbol).</summary>
	static void SetBoard(params (int x, int y, char s)[] _changes)
	{
		Stone[][] stones = Stones();
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
			{
				stones[x][y].SetIsSpecial(false);
				stones[x][y].SetSymbol((Stone.SYMBOL)(PLAIN[y][x] - 'a'));
			}
		foreach ((int x, int y, char s) in _changes) stones[x][y].SetSymbol((Stone.SYMBOL)(s - 'a'));
	}

	/// <summary>Swaps two stones as a drag would and runs until the board takes input again.</summary>
	static void Swap(StoneManager _board, int _ax, int _ay, int _bx, int _by)
	{
		Stone[][] stones = Stones();
		_board.controller.CmdSwap(stones[_ax][_ay], stones[_bx][_by]);
		Host.Frame();
		Session.WaitInput(_board);
	}

	[Fact]
	public void RoundPlaysFromTheItemShopToTheResult()
	{
		using (Session game = new Session())
		{
			StoneManager board = game.EnterRound();
			Assert.Equal("play", game.Server.Requests.Last());
			Assert.True(Host.RunUntil(() => board.State == GAME_STATE.START_COUNT, 60));
			Assert.True((bool)Host.Find<StartCounter>().GetComponent<Animator>().parameters["start"]);
			Session.WaitInput(board);
			Assert.Equal(49, Stones().SelectMany(c => c).Count(s => s != null));
			Monster monster = MonsterManager.CurrentMonster;
			Assert.Equal(AppGameData.ENEMY_INFO[0].hp, monster.Hp);

			// Two a's and a third beside them: the swap clears three, new stones drop, and the fruits
			// thrown at the dinosaur take its Hp; the next dinosaur of the list replaces it.
			monster.Hp = 2 * UserData.FruitDamage;
			SetBoard((1, 0, 'a'), (2, 1, 'a'));
			Stone[] row = { Stones()[0][0], Stones()[1][0], Stones()[2][1] };
			GUIManager gui = GUIManager.GetInstance();
			board.controller.CmdSwap(Stones()[2][0], Stones()[2][1]);
			// The removed stones raise the score by their own scores, once, besides the score of the
			// dinosaur their fruits beat, and before any combo bonus.
			Assert.True(Host.RunUntil(() => gui.Score > 0, 60));
			Assert.Equal(row.Sum(s => Host.Field<int>(s, "score")) + MonsterManager.GetInstance().GetDeathCount() * AppGameData.ENEMY_INFO[0].score, gui.Score);
			Session.WaitInput(board);
			Assert.All(row, s => Assert.True(s == null));
			Assert.Equal(49, Stones().SelectMany(c => c).Count(s => s != null));
			Host.Frames(30);
			Assert.True(monster == null);
			Assert.Equal(2, MonsterManager.CurrentMonster.GetData().No);
			Assert.Equal(1, MonsterManager.GetInstance().GetDeathCount());

			// Escape pauses the round and the popup's X resumes it.
			Engine.PressKey(KeyCode.Escape);
			Host.Frame();
			Assert.True(Host.Find<PausePopup>() != null && !board.gameObject.activeSelf);
			Host.Find<PausePopup>().XButton();
			Assert.True(board.gameObject.activeSelf && board.State == GAME_STATE.WAIT_INPUT);

			int meat = UserData.meat;
			Assert.True(game.RunTo("GameResult"));
			Assert.Equal("record", game.Server.Requests.Last());
			Assert.True(AppGameData.mInfoGameResult.stage_score > 0);
			Assert.Equal(meat + AppGameData.mInfoGameResult.stage_coin, UserData.meat);
			Assert.Equal(5, (int)game.Server.User("fb-1001")["stage"]);
		}
	}

	[Fact]
	public void SwapMakesAStarACrossOrABombByTheShapeOfItsMatchAndUndoesAMissingOne()
	{
		using (Session game = new Session())
		{
			StoneManager board = game.EnterRound();
			Session.WaitInput(board);

			// Five in a row make a star of the stone moved in; the column of three through it is left.
			SetBoard((1, 3, 'a'), (3, 3, 'a'), (4, 3, 'a'), (2, 1, 'a'), (2, 4, 'a'));
			Stone moved = Stones()[2][4], column = Stones()[2][1];
			Swap(board, 2, 3, 2, 4);
			Assert.Equal(Stone.S_SYMBOL.STAR, moved.GetSpecialSymbol());
			Assert.True(column != null);

			// A column of three meeting a row of three makes a cross where they meet; a multiplier
			// the stone carried is spent then, and leaves it.
			SetBoard((1, 0, 'a'), (3, 0, 'a'), (2, 1, 'a'));
			moved = Stones()[3][0];
			moved.MakeMultiPly(GUIManager.GetInstance().Multiply + 1);
			Swap(board, 2, 0, 3, 0);
			Assert.True(moved.IsSpecial());
			Assert.Equal(Stone.S_SYMBOL.CROSS, moved.GetSpecialSymbol());
			Assert.False(moved.IsMultiply());
			Assert.False(moved.label.gameObject.activeSelf);

			// Four in a row make a bomb.
			SetBoard((1, 0, 'a'), (3, 0, 'a'), (2, 1, 'a'));
			moved = Stones()[2][1];
			Swap(board, 2, 0, 2, 1);
			Assert.Equal(Stone.S_SYMBOL.BOMB, moved.GetSpecialSymbol());

			// A swap that matches nothing is undone.
			SetBoard();
			Stone a = Stones()[3][3], b = Stones()[4][3];
			int score = GUIManager.GetInstance().Score;
			Swap(board, 3, 3, 4, 3);
			Assert.Same(a, Stones()[3][3]);
			Assert.Same(b, Stones()[4][3]);
			Assert.Equal(3, a.GetPosition().X);
			Assert.Equal(score, GUIManager.GetInstance().Score);
		}
	}

	[Fact]
	public void StonesDroppingIntoAMatchClearItToo()
	{
		using (Session game = new Session())
		{
			StoneManager board = game.EnterRound();
			Session.WaitInput(board);

			// Clearing a's in the bottom row drops c, b and b beside the b at (3, 0).
			SetBoard((1, 0, 'a'), (2, 0, 'b'), (3, 0, 'b'), (1, 1, 'b'), (2, 1, 'a'));
			Stone below = Stones()[3][0];
			Swap(board, 2, 0, 2, 1);
			Assert.True(below == null);
			Assert.True(GUIManager.GetInstance().GetMaxCombo() >= 2);
		}
	}

	[Fact]
	public void SpecialWeaponDamageSpillsOverToTheNextDinosaur()
	{
		using (Session game = new Session())
		{
			StoneManager board = game.EnterRound();
			Session.WaitInput(board);
			Monster first = MonsterManager.CurrentMonster;
			first.Hp = 100;
			SpecialWeapon weapon = Host.Field<SpecialWeapon>(SpecialWeapons.GetInstance(), "curWeapon");
			Assert.Equal(InfoWeaponData.GetPow(1, 1), weapon.Damage);

			// Each stone of the weapon's symbol counts its life down; at zero it attacks.
			for (int i = 0; i < SpecialWeapons.MAX_LIFE; i++) SpecialWeapons.GetInstance().UpdateLife(weapon.Symbol);
			Assert.True(Host.RunUntil(() => weapon == null, 300));

			Assert.True(first == null);
			Assert.Equal(2, MonsterManager.CurrentMonster.GetData().No);
			Assert.Equal(AppGameData.ENEMY_INFO[1].hp - (weapon.Damage - 100), MonsterManager.CurrentMonster.Hp);
			Assert.Equal(1, MonsterManager.GetInstance().GetDeathCount());
		}
	}

	[Fact]
	public void TimeOverFiresTheSpecialStonesLeftThenRecordsTheRound()
	{
		using (Session game = new Session())
		{
			StoneManager board = game.EnterRound();
			Session.WaitInput(board);
			Stone bomb = Stones()[3][3];
			bomb.MakeBomb();
			GUIManager.GetInstance().TimeLimit = 0.05f;

			Assert.True(Host.RunUntil(() => GUIManager.GetInstance().lastAttackEffect.gameObject.activeSelf, 300));
			Assert.True(board.IsTimeOver);
			Assert.True(game.RunTo("GameResult"));
			Assert.True(bomb == null);
			Assert.Equal("record", game.Server.Requests.Last());
		}
	}

	[Fact]
	public void UsingASpecialStoneClearsWhatItsCodeSays()
	{
		using (Session game = new Session())
		{
			StoneManager board = game.EnterRound();
			Session.WaitInput(board);

			// A cross clears its row and column, a bomb the 5x5 square around it, and a star every
			// stone of one symbol.
			foreach (string kind in new[] { "cross", "bomb", "star" })
			{
				SetBoard();
				Stone[][] stones = Stones();
				Stone special = stones[3][3];
				List<Stone> hit;
				if (kind == "cross")
				{
					special.MakeCross();
					hit = Enumerable.Range(0, 7).SelectMany(i => new[] { stones[i][3], stones[3][i] }).ToList();
				}
				else if (kind == "bomb")
				{
					special.MakeBomb();
					hit = Enumerable.Range(1, 5).SelectMany(x => Enumerable.Range(1, 5).Select(y => stones[x][y])).ToList();
				}
				else
				{
					special.MakeStar();
					hit = new List<Stone> { special };
				}
				List<Stone> before = stones.SelectMany(c => c).ToList();
				board.controller.CmdSwap(special, null);
				Assert.True(Host.RunUntil(() => board.State != GAME_STATE.WAIT_INPUT, 60));
				if (kind == "cross")
				{
					// The used stone is off the board at once but stays until its sound has played.
					Assert.True(Host.RunUntil(() => Stones().All(c => !c.Contains(special)), 60));
					Assert.True(special != null && special.GetComponent<AudioSource>().isPlaying);
				}
				Session.WaitInput(board);
				Assert.True(Host.RunUntil(() => hit.All(s => s == null), 60), kind);
				if (kind == "star")
				{
					IGrouping<Stone.SYMBOL, Stone>[] gone = before.Where(s => s == null && s != (object)special).GroupBy(s => s.GetSymbol()).ToArray();
					Assert.Contains(gone, g => g.Count() == before.Count(s => (object)s != special && s.GetSymbol() == g.Key));
				}
			}
		}
	}

	[Fact]
	public void BoostersChangeTheRoundAsTheirCodeSays()
	{
		using (Session game = new Session())
		{
			ItemShopManager shop = game.OpenItemShop();
			Host.Tap(shop.boosterAllBtn, "OnClick");
			Host.Tap(shop, "StartGame");
			Assert.True(game.RunTo("Game"));
			Assert.Equal(8000 - AppGameData.BOOST_COST.all, UserData.meat);

			// The friend's weapon: its popup waits before the round, and its OK adds the weapon.
			StoneManager board = StoneManager.GetInstance();
			WithFriend friend = board.mWithFriend;
			Assert.True(friend.gameObject.activeSelf);
			Assert.Equal("w_12", friend.mWeapon.spriteName);
			Host.Tap(friend, "ClickOK");
			Session.WaitInput(board);
			Assert.Contains(Host.Field<List<GameData.WeaponData>>(SpecialWeapons.GetInstance(), "weaponDataList"), w => w.No == 12);

			GUIManager gui = GUIManager.GetInstance();
			Stone[] stones = Stones().SelectMany(c => c).ToArray();
			Assert.True(gui.TimeLimit > 60f);
			Assert.Equal(2, stones.Count(s => s.GetSpecialSymbol() == Stone.S_SYMBOL.BOMB));
			Assert.Equal(2, gui.Multiply);
			Assert.Equal("x3", stones.Single(s => s.IsMultiply()).label.text);
			Assert.True(board.IsFeverMode());
			Assert.Equal(new[] { 1.3f, 2.6f, 9.1f }, Host.Field<float[]>(board, "comboLimits"), new FloatClose());

			// The final attack: once the time is up and the board is done, the hero runs at the
			// dinosaur and beats it whatever Hp it has left.
			Assert.True(Host.RunUntil(() => board.State == GAME_STATE.WAIT_LAST_ATTACK, 3000));
			Monster last = MonsterManager.CurrentMonster;
			last.Hp = 1000000;
			Assert.True(game.RunTo("GameResult"));
			Assert.True(last == null);
		}
	}

	[Fact]
	public void PausePopupRetryRefreshesTheMainDataAndGoesBackToTheItemShop()
	{
		using (Session game = new Session())
		{
			StoneManager board = game.EnterRound();
			Session.WaitInput(board);
			Engine.PressKey(KeyCode.Escape);
			Host.Frame();
			Host.Find<PausePopup>().Retry();
			Assert.True(game.RunTo("ItemShop"));
			Assert.Equal(new[] { "get_user", "game_friends", "rank" }, game.Server.Requests.Skip(6));
		}
	}

	class FloatClose : IEqualityComparer<float>
	{
		public bool Equals(float _a, float _b) { return System.Math.Abs(_a - _b) < 1e-4f; }
		public int GetHashCode(float _f) { return 0; }
	}
}
