/*
 * Tests of cattery screen pieces that reset the test engine, build the objects by hand, advance
 * frames and compare positions, angles, alphas or child order afterwards. Tween and scroll tests
 * depend on enough frames having run, and the component tests keep their holder inactive while
 * private fields are set by name.
 */
using System.Linq;
using CatGame.Scripts.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Cattery screen pieces built from their components on the engine stand-in, with the serialized fields a scene
/// would hold set by hand.
/// </summary>
public class CatteryUiTests
{
	/// <summary>
	/// Advances the engine by count frames; zero or a negative count runs nothing.
	/// </summary>
	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	[Fact]
	public void ShakeWithALoopCountEndsBackAtTheStartRotation()
	{
		TestEngine.Fresh();
		var icon = new GameObject("Icon").transform;

		UIUtils.TweenShake(icon, 2f, 4f, 30f, true, 1);
		Frames(120);

		float tilt = icon.localEulerAngles.z;
		// Euler angles wrap into 0 to 360, so a rotation back at the start can read as just under
		// 360; both ends count as the start.
		Assert.True(tilt < 0.01f || tilt > 359.99f, "left tilted at " + tilt);
	}

	[Fact]
	public void WheelScrollPausesTheIdleAutoScroll()
	{
		TestEngine.Fresh();
		var scroll = new GameObject("List").AddComponent<IdleScrollRect>();
		scroll.scrollVertical = true;
		// The idle scroll needs frames to move off zero; without that, the later equality would
		// pass even if nothing paused.
		Frames(150);
		float before = scroll.verticalNormalizedPosition;
		Assert.True(before > 0f, "the idle scroll did not start");

		scroll.OnScroll(new PointerEventData());
		Frames(30);

		Assert.Equal(before, scroll.verticalNormalizedPosition);
	}

	[Fact]
	public void StoppingTheCommitScoreHighlightFadesItOut()
	{
		TestEngine.Fresh();
		var holder = new GameObject("Cattery");
		// Components added to an inactive object do not get Awake or OnEnable, so nothing runs
		// before the fields below are set.
		holder.SetActive(false);
		var cattery = holder.AddComponent<CatteryUI>();
		var highlight = new GameObject("CommitHighlight").AddComponent<CanvasGroup>();
		// Starting from zero, the highlight must first raise the alpha; the final zero then only
		// comes from the stop's fade.
		highlight.alpha = 0f;
		Host.SetField(cattery, "_GameEndUI", new GameObject[0]);
		Host.SetField(cattery, "_commitScoreButtonHighlight", highlight);

		cattery.HighlightCommitScoreButton();
		Frames(20);
		cattery.StopHighlightCommitScoreButton();
		Frames(20);

		Assert.Equal(0f, highlight.alpha, 3);
	}

	[Fact]
	public void SyncingTheCatOrderFromLogicKeepsUnusedPoolCardsInFront()
	{
		TestEngine.Fresh();
		var repo = Host.LoadPrefab("cards", Host.StandardRepository).GetComponent<CatCardDataRepository>();
		var game = new GameStateManager(repo, new GameState(1, GameConfig.DefaultConfig, repo));
		var cattery = game.CurrentState.Current.Players[0].Cattery;
		foreach (var cat in repo.GridCards.SelectMany(c => c.Cards).Where(c => c.Type == CatCardData.CardType.cat).Distinct().Take(2))
			cattery.AddCard(new GameCard(cat));
		var holder = new GameObject("CatteryList");
		holder.SetActive(false);
		var list = holder.AddComponent<CatteryScrollList>();
		var container = new GameObject("Cats").transform;
		Host.SetField(list, "_catContainer", container);
		Host.SetField(list, "_gameStateManager", game);
		// Two unused pool cards in front, then the shown cats in the reverse of the logic order.
		foreach (var card in new GameCatteryCard[] { null, null, cattery.Cats[1], cattery.Cats[0] })
		{
			var go = new GameObject("Cat");
			go.SetActive(false);
			go.transform.SetParent(container, false);
			// Card is written through its backing field by name; the pool entries get null.
			Host.SetField(go.AddComponent<CatteryCat>(), "<Card>k__BackingField", card);
			go.SetActive(card != null);
		}

		list.SyncCatsFromLogic();

		// Expected order: the two inactive pool cards still first, then the shown cats rearranged
		// to match the logic order, Cats[0] before Cats[1].
		var children = Enumerable.Range(0, 4).Select(i => container.GetChild(i).GetComponent<CatteryCat>()).ToArray();
		Assert.Equal(new[] { false, false, true, true }, children.Select(c => c.gameObject.activeSelf));
		Assert.Equal(cattery.Cats, children.Skip(2).Select(c => c.Card));
	}
}
