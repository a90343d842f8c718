using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's scripts that work through the outside libraries' stand-ins (NGUI, Prime31, Facebook):
// analytics buckets, UI effects, the language list, the Facebook-like dialog, the recycled top
// alliance list and the billing gate.
public class LibraryJobsTests : IDisposable
{
	private readonly string resources;

	public LibraryJobsTests()
	{
		SourceResources.Use();
		resources = StandInEngine.ResourcesPath;
		StandInEngine.Reset();
		GVar.Clean();
		GVar.Instance.LoadCsvAndForceInit();
		GVar.Instance.loadFromNet = false;
	}

	public void Dispose()
	{
		StandInEngine.ResourcesPath = resources;
		Localization.knownLanguages = null;
		StandInEngine.Reset();
	}

	private static T Build<T>(string name) where T : MonoBehaviour
	{
		T script = null;
		StandInEngine.RegisterScene(name, 0, () => { script = new GameObject(name).AddComponent<T>(); });
		StandInEngine.LoadScene(name);
		StandInEngine.RunFrame();
		return script;
	}

	[Fact]
	public void FlurryBucketsPutAThresholdIntoTheUpperBucket()
	{
		Assert.Equal("0", FlurryAgent.GetScaleThousands(0));
		Assert.Equal("1 - 1000", FlurryAgent.GetScaleThousands(999));
		Assert.Equal("1000 - 2000", FlurryAgent.GetScaleThousands(1000));
		Assert.Equal("> 1 000 000", FlurryAgent.GetScaleThousands(1000000));
		Assert.Equal("0", FlurryAgent.GetScaleMedals(0));
		Assert.Equal("5 - 10", FlurryAgent.GetScaleMedals(5));
		Assert.Equal("> 50 000", FlurryAgent.GetScaleMedals(50000));
		Assert.Equal("0%", FlurryAgent.GetScalePercentage(0f));
		Assert.Equal("1 - 10%", FlurryAgent.GetScalePercentage(0.05f));
		Assert.Equal("50 - 60%", FlurryAgent.GetScalePercentage(0.5f));
		Assert.Equal("90 - 100%", FlurryAgent.GetScalePercentage(1f));
	}

	[Fact]
	public void HighlightStartsHiddenThenAFlashFadesUpAndOutAndHidesAgain()
	{
		GameObject go = null;
		StandInEngine.RegisterScene("Highlight", 0, () =>
		{
			go = new GameObject("Highlight");
			go.AddComponent<UITexture>();
			go.AddComponent<ButtonHighLight>();
		});
		StandInEngine.LoadScene("Highlight");
		StandInEngine.RunFrame();
		UITexture texture = go.GetComponent<UITexture>();
		Assert.False(go.activeSelf);

		go.GetComponent<ButtonHighLight>().Flash();
		Assert.True(go.activeSelf);
		Assert.Equal(0f, texture.color.a);

		float peak = 0f;
		for (int frame = 0; frame < 30 && go.activeSelf; frame++)
		{
			StandInEngine.RunFrame();
			peak = Mathf.Max(peak, texture.color.a);
		}
		Assert.True(peak >= 0.5f);
		Assert.True(texture.color.a <= 0f);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void AtlasAnimationTilesOneFrameAndStepsThroughTheFramesInTurn()
	{
		string folder = Path.Combine(Path.GetTempPath(), "atlas-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "explosion.xml"),
			"<TextureAtlas>\n" +
			"<SubTexture name=\"f0\" x=\"0\" y=\"0\" width=\"128\" height=\"64\"/>\n" +
			"<SubTexture name=\"f1\" x=\"128\" y=\"0\" width=\"128\" height=\"64\"/>\n" +
			"<SubTexture name=\"f2\" x=\"0\" y=\"64\" width=\"128\" height=\"64\"/>\n" +
			"</TextureAtlas>\n");
		StandInEngine.ResourcesPath = folder;
		Material material = new Material(Shader.Find("Unlit/Transparent"));
		StandInEngine.RegisterScene("Atlas", 0, () =>
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			GameObject go = new GameObject("Explosion");
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			AtlasAnimationPlayer player = go.AddComponent<AtlasAnimationPlayer>();
			player.xmlFile = (TextAsset)Resources.Load("explosion", typeof(TextAsset));
			player.framesPerSecond = 10f;
		});
		StandInEngine.LoadScene("Atlas");
		StandInEngine.RunFrame(0.01f);

		// 128x64 of a 512x512 sheet; offsets count from the bottom left, rows from the top.
		Assert.Equal(new Vector2(0.25f, 0.125f), material.GetTextureScale("_MainTex"));
		Assert.Equal(new Vector2(0.25f, 0.875f), material.GetTextureOffset("_MainTex"));
		StandInEngine.RunSeconds(0.15f, 0.01f);
		Assert.Equal(new Vector2(0f, 0.75f), material.GetTextureOffset("_MainTex"));
		StandInEngine.RunSeconds(0.1f, 0.01f);
		Assert.Equal(new Vector2(0f, 0.875f), material.GetTextureOffset("_MainTex"));
		Directory.Delete(folder, true);
	}

	[Fact]
	public void ClickParticleShowsWhereTappedHidesAfterItsEffectAndTheFiveTakeTurns()
	{
		ButtonClickParticles particles = Build<ButtonClickParticles>("ClickParticles");
		GameObject[] pool = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			particles.ShowParticleAt(new Vector3(i, 2f, 0f));
			pool[i] = UnityEngine.Object.FindObjectsOfType<ParticleSystem>()
				.First(p => p.transform.position == new Vector3(i, 2f, 0f)).gameObject;
		}

		Assert.True(pool[1].activeSelf);
		Assert.True(pool[1].GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(5, pool.Distinct().Count());
		Assert.Same(pool[0], pool[5]);

		ParticleSystem system = pool[1].GetComponent<ParticleSystem>();
		StandInEngine.RunSeconds(system.duration + system.startLifetime + 1.1f);
		Assert.False(pool[1].activeSelf);
	}

	[Fact]
	public void LanguageListOffersTheKnownLanguagesAndAPickSetsTheLanguage()
	{
		Localization.knownLanguages = new[] { "English", "Suomi" };
		Localization.language = "English";
		UIPopupList list = null;
		StandInEngine.RegisterScene("Languages", 0, () =>
		{
			GameObject go = new GameObject("Language");
			list = go.AddComponent<UIPopupList>();
			list.items.Add("stale");
			go.AddComponent<LanguageSelection>();
		});
		StandInEngine.LoadScene("Languages");
		StandInEngine.RunFrame();

		Assert.Equal(new[] { "English", "Suomi" }, list.items);
		Assert.Equal("English", list.value);

		list.value = "Suomi";
		Assert.Equal("Suomi", Localization.language);
	}

	[Fact]
	public void FacebookLikeDialogCountsItsShowingAndItsLikeButtonGivesTheRewardOnce()
	{
		GVar.Instance.InitNewGame();
		NetClient.Reset();
		StandInEngine.RegisterScene("Dialog", 0, () =>
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			new GameObject("TouchClicker").AddComponent<TouchClicker>();
			new GameObject("GUIController").AddComponent<InGameGUIController>();
		});
		StandInEngine.LoadScene("Dialog");
		StandInEngine.RunFrame();
		ControllerHelper.Init();
		InGameGUIController gui = ControllerHelper.inGameGUIController;
		FacebookLikeSubMenu dialog = gui.facebookLikeSubMenu;
		dialog.Init();
		gui.friendsSubMenu.Init();
		// The dialog's prefab wires its Like button to the dialog, as the scene would.
		GameObject like = dialog.targetParent.transform.Find("Button - Like").gameObject;
		like.GetComponent<UIButtonMessage>().target = dialog.gameObject;
		like.GetComponent<UIButtonMessage>().functionName = "FacebookLikePopupButtonClicked";
		int medals = GVar.Instance.user.medals;
		int shown = GVar.Instance.user.howManyTimesFacebookLikeHasBeenShown;

		gui.ChangeStateTo(InGameGUIController.InGameGUIState.FacebookLike);
		StandInEngine.RunSeconds(0.5f);
		StandInEngine.ClickObject(like);

		Assert.Equal(shown + 1, GVar.Instance.user.howManyTimesFacebookLikeHasBeenShown);
		Assert.Equal(medals + GVar.Instance.likeUsInFacebookRewardMedals, GVar.Instance.user.medals);
		Assert.Equal(InGameGUIController.InGameGUIState.Basic, gui.GetCurrentState());

		gui.ChangeStateTo(InGameGUIController.InGameGUIState.FacebookLike);
		StandInEngine.RunSeconds(0.5f);
		StandInEngine.ClickObject(like);
		Assert.Equal(medals + GVar.Instance.likeUsInFacebookRewardMedals, GVar.Instance.user.medals);
	}

	// A top alliance list of six 80-high rows in a 480-high view, filled with 40 alliances and
	// nudged, as TopListSubMenu shows it.
	private static TopAlliancesWrap AllianceList(out UIScrollView scroll)
	{
		TopAlliancesWrap wrap = null;
		StandInEngine.RegisterScene("TopAlliances", 0, () =>
		{
			GameObject view = new GameObject("TopAlliances");
			view.AddComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 400f, 480f);
			view.AddComponent<UIScrollView>();
			GameObject grid = new GameObject("UIGrid");
			grid.transform.parent = view.transform;
			for (int i = 0; i < 6; i++)
			{
				new GameObject("Position " + (i + 1)).transform.parent = grid.transform;
			}
			wrap = grid.AddComponent<TopAlliancesWrap>();
			wrap.itemSize = 80;
		});
		StandInEngine.LoadScene("TopAlliances");
		StandInEngine.RunFrame();

		int count = 40;
		AllianceListMessage list = new AllianceListMessage
		{
			names = Enumerable.Range(0, count).Select(i => "Alliance " + i).ToArray(),
			battleRanks = Enumerable.Range(0, count).Select(i => 1000 - i).ToArray(),
			playerCounts = Enumerable.Repeat(20, count).ToArray(),
			types = new byte[count],
			flagBanners = new short[count],
			flagFrames = new short[count]
		};
		scroll = wrap.transform.parent.GetComponent<UIScrollView>();
		wrap.SortBasedOnScrollMovement();
		wrap.SetTopListItems(list);
		wrap.InitTopAlliances(null);
		scroll.MoveAbsolute(new Vector3(0f, 0.01f, 0f));
		return wrap;
	}

	private static string Shown(Transform row, string label)
	{
		return row.Find(label).GetComponent<UILabel>().text;
	}

	[Fact]
	public void ScrollingDownWrapsTheTopRowToTheBottomWithTheNextAlliance()
	{
		TopAlliancesWrap wrap = AllianceList(out UIScrollView scroll);
		Transform first = wrap.transform.GetChild(0);
		Assert.Equal(190f, first.localPosition.y);
		Assert.Equal("Alliance 0", Shown(first, "AllianceName"));

		scroll.MoveRelative(new Vector3(0f, 100f, 0f));

		Assert.Equal(-290f, first.localPosition.y);
		Assert.Equal("Alliance 6", Shown(first, "AllianceName"));
		Assert.Equal("7", Shown(first, "AlliancePosition"));
		Assert.Equal("20/50", Shown(first, "MembersValue"));
		Assert.Equal(110f, wrap.transform.GetChild(1).localPosition.y);
		Assert.False(scroll.restrictWithinPanel);
	}

	[Fact]
	public void ScrollingAboveTheFirstAllianceKeepsTheRowsAndSpringsBack()
	{
		TopAlliancesWrap wrap = AllianceList(out UIScrollView scroll);
		Transform last = wrap.transform.GetChild(5);

		scroll.MoveRelative(new Vector3(0f, -100f, 0f));

		Assert.Equal(-210f, last.localPosition.y);
		Assert.Equal("Alliance 5", Shown(last, "AllianceName"));
		Assert.True(scroll.restrictWithinPanel);
		Assert.Equal(UIScrollView.DragEffect.MomentumAndSpring, scroll.dragEffect);
	}

	[Fact]
	public void WithoutAStorePurchasesStayClosedAndPricesUnknown()
	{
		IAPAgent.InitIfNeeded();

		Assert.False(IAPAgent.CanPurchasesBeDone());
		Assert.Equal("-", IAPAgent.GetFormattedPrice(GVar.Instance.iapProducts[0]));
	}
}
