using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's scripts that work through the outside libraries' stand-ins (NGUI, Flurry): analytics
// buckets, UI effects and the language list.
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
		Material shared = new Material(Shader.Find("Unlit/Transparent"));
		GameObject go = null;
		StandInEngine.RegisterScene("Atlas", 0, () =>
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			go = new GameObject("Explosion");
			go.AddComponent<MeshRenderer>().sharedMaterial = shared;
			AtlasAnimationPlayer player = go.AddComponent<AtlasAnimationPlayer>();
			player.xmlFile = (TextAsset)Resources.Load("explosion", typeof(TextAsset));
			player.framesPerSecond = 10f;
		});
		StandInEngine.LoadScene("Atlas");
		StandInEngine.RunFrame(0.01f);
		Material material = go.GetComponent<Renderer>().material;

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
}
