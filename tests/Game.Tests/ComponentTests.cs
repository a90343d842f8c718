using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's small scene components, each on objects laid out as its prefab or scene has them,
// driven by the player loop: the splash, texture scrolling, rotation, muzzle flashes, vertex tints,
// render orders, bullets, turret rise and the debug eye camera.
public class ComponentTests : IDisposable
{
	public ComponentTests()
	{
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "component-tests");
	}

	public void Dispose()
	{
		StandInEngine.Reset();
	}

	private static Renderer AddRenderer(GameObject go)
	{
		Renderer renderer = go.AddComponent<Renderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		return renderer;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	private static ZalrizoSplashLogic LoadSplash()
	{
		StandInEngine.RegisterScene("Splash", 0, () => new GameObject("SplashLogic").AddComponent<ZalrizoSplashLogic>());
		StandInEngine.RegisterScene("MainMenuNew", 1, () => new GameObject("MainLogic"));
		StandInEngine.LoadFirstScene();
		return UnityEngine.Object.FindObjectOfType<ZalrizoSplashLogic>();
	}

	[Fact]
	public void SplashLoadsTheMainMenuOnceItsAnimationStops()
	{
		ZalrizoSplashLogic splash = LoadSplash();
		Animation logo = splash.animatedGO.GetComponent<Animation>();
		logo.Play();

		StandInEngine.RunSeconds(1f);
		Assert.Equal("Splash", Application.loadedLevelName);

		logo.Stop();
		StandInEngine.RunFrame();
		Assert.Equal("MainMenuNew", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("MainLogic"));
		Assert.Null(GameObject.Find("SplashLogic"));
	}

	[Fact]
	public void SplashShowsTheImageClosestToTheScreenShape()
	{
		StandInEngine.SetScreenSize(1024, 768);
		ZalrizoSplashLogic splash = LoadSplash();
		splash.animatedGO.GetComponent<Animation>().Play();
		foreach (GameObject image in new[] { splash.splash169, splash.splash43, splash.splash32 }) image.SetActive(false);

		StandInEngine.RunFrame();

		Assert.True(splash.splash43.activeSelf);
		Assert.False(splash.splash169.activeSelf);
		Assert.False(splash.splash32.activeSelf);
	}

	[Fact]
	public void ResearchCenterGlowDropsTheOvershootWhenItWrapsPastOne()
	{
		GameObject glow = new GameObject("ResearchCenter");
		Material shared = AddRenderer(Child(glow, "Glow")).sharedMaterial;
		glow.AddComponent<ResearchCenterGlow>().speed = 1f;

		for (int i = 0; i < 4; i++) StandInEngine.RunFrame(0.25f);
		Assert.Equal(1f, shared.GetTextureOffset("_MainTex").y);

		StandInEngine.RunFrame(0.25f);
		Assert.Equal(0f, shared.GetTextureOffset("_MainTex").y);
		StandInEngine.RunFrame(0.25f);
		Assert.Equal(0.25f, shared.GetTextureOffset("_MainTex").y);
	}

	[Fact]
	public void ResearchCenterMenuPiecesScrollWithTheirGrandparentsHandler()
	{
		GameObject menu = new GameObject("ResearchMenu");
		ResearchCenterGlowMenuHandler handler = menu.AddComponent<ResearchCenterGlowMenuHandler>();
		GameObject piece = Child(Child(menu, "Row"), "Glow");
		Renderer renderer = AddRenderer(piece);
		piece.AddComponent<ResearchCenterGlowMenu>();

		for (int i = 0; i < 3; i++) StandInEngine.RunFrame(0.5f);

		Assert.Equal(0.75f, handler.offsetVector2.y);
		Assert.Equal(handler.offsetVector2, renderer.material.GetTextureOffset("_MainTex"));
	}

	[Fact]
	public void TextureOffsetAnimationScrollsItsOwnMaterialAndWrapsAtOne()
	{
		GameObject water = new GameObject("Water");
		Renderer renderer = AddRenderer(water);
		Material shared = renderer.sharedMaterial;
		water.AddComponent<TextureOffsetAnimation>().Scroll = new Vector2(0.5f, 0.25f);

		for (int i = 0; i < 5; i++) StandInEngine.RunFrame(0.5f);

		Material own = renderer.material;
		Assert.Equal(new Vector2(0.25f, 0.625f), own.GetTextureOffset("_MainTex"));
		Assert.Equal(Vector2.zero, shared.GetTextureOffset("_MainTex"));

		UnityEngine.Object.Destroy(water);
		StandInEngine.RunFrame();
		Assert.True(own == null);
	}

	[Fact]
	public void RotateObjectTurnsForwardAtTwelveOrBackAtFourDegreesASecond()
	{
		Transform forward = new GameObject("Radar").AddComponent<RotateObject>().transform;
		RotateObject back = new GameObject("Fan").AddComponent<RotateObject>();
		back.speed = 0f;

		StandInEngine.RunSeconds(1f, 0.1f);

		Assert.Equal(12f, forward.localEulerAngles.z, 1);
		Assert.Equal(356f, back.transform.localEulerAngles.z, 1);
	}

	[Fact]
	public void DefensiveBuildingFlashesAMuzzleThenHidesItWhereItWas()
	{
		GameObject tower = new GameObject("Tower");
		GameObject gun = Child(tower, "Gun");
		Transform[] muzzles = { Child(gun, "Muzzle1").transform, Child(gun, "Muzzle2").transform };
		foreach (Transform m in muzzles) { AddRenderer(m.gameObject); m.localPosition = new Vector3(1f, 2f, 0f); }
		tower.AddComponent<DefensiveBuilding>().muzzle = muzzles;

		StandInEngine.RunFrame(0.01f);
		Assert.All(muzzles, m => Assert.False(m.GetComponent<Renderer>().enabled));

		Assert.True(StandInEngine.RunUntil(() => muzzles.Any(m => m.GetComponent<Renderer>().enabled), 1f));
		Transform flash = muzzles.First(m => m.GetComponent<Renderer>().enabled);
		Vector2[] quadrants = { new Vector2(0f, 0f), new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f) };
		Assert.Contains(flash.GetComponent<Renderer>().material.mainTextureOffset, quadrants);

		Assert.True(StandInEngine.RunUntil(() => !flash.GetComponent<Renderer>().enabled, 0.2f));
		Assert.Equal(new Vector3(1f, 2f, 0f), flash.localPosition);
	}

	[Fact]
	public void NoSprite3dBlinkHelperKeepsAColourSetBeforeItsStart()
	{
		GameObject unit = new GameObject("Unit");
		MeshFilter filter = Child(unit, "SpriteChild").AddComponent<MeshFilter>();
		filter.sharedMesh = new Mesh { vertices = new Vector3[4] };
		NoSprite3dBlinkHelper helper = unit.AddComponent<NoSprite3dBlinkHelper>();

		helper.SetColor(Color.red);
		StandInEngine.RunFrame();

		Assert.Equal(Color.red, helper.GetColor());
		Assert.Equal(Enumerable.Repeat(Color.red, 4), filter.mesh.colors);
	}

	[Fact]
	public void AlphaBlendedColorFixTintsTheMeshAtHalfAndRemovesItself()
	{
		GameObject smoke = new GameObject("Smoke");
		MeshFilter filter = smoke.AddComponent<MeshFilter>();
		filter.sharedMesh = new Mesh { vertices = new Vector3[3] };

		smoke.AddComponent<AlphaBlendedColorFix>();
		StandInEngine.RunFrame();

		Assert.Equal(Enumerable.Repeat(new Color(0.5f, 0.5f, 0.5f, 0.5f), 3), filter.mesh.colors);
		Assert.Null(smoke.GetComponent<AlphaBlendedColorFix>());
	}

	[Fact]
	public void ParticleRenderOrderGivesTheRendererACopyOnItsQueue()
	{
		GameObject fire = new GameObject("Fire");
		Renderer renderer = AddRenderer(fire);
		Material shared = renderer.sharedMaterial;
		fire.AddComponent<ParticleRenderOrder>().renderQueue = 3100;

		StandInEngine.RunFrame();

		Assert.Equal(3100, renderer.material.renderQueue);
		Assert.Equal(2000, shared.renderQueue);
	}

	[Fact]
	public void ParticleRenderOrderSwitcherSwitchesBetweenItsTwoQueues()
	{
		GameObject smoke = new GameObject("Smoke");
		Renderer renderer = AddRenderer(smoke);
		ParticleRenderOrderSwitcher switcher = smoke.AddComponent<ParticleRenderOrderSwitcher>();

		StandInEngine.RunFrame();
		Assert.Equal(3000, renderer.material.renderQueue);

		switcher.SwitchRenderOrder(false);
		Assert.Equal(2995, renderer.material.renderQueue);
		switcher.SwitchRenderOrder(true);
		Assert.Equal(3000, renderer.material.renderQueue);
	}

	[Fact]
	public void BulletFliesAlongItsDirectionAndDeactivatesAfterItsDelay()
	{
		Bullet bullet = new GameObject("Bullet").AddComponent<Bullet>();
		bullet.StartBullet(new Vector3(2f, 0f, 0f), 10f, 0.5f);

		StandInEngine.RunSeconds(0.3f, 0.1f);
		Assert.Equal(3f, bullet.transform.position.x, 3);
		Assert.True(bullet.gameObject.activeSelf);

		StandInEngine.RunSeconds(0.4f, 0.1f);
		Assert.False(bullet.gameObject.activeSelf);
		Vector3 stop = bullet.transform.position;
		StandInEngine.RunSeconds(0.3f, 0.1f);
		Assert.Equal(stop, bullet.transform.position);
	}

	[Fact]
	public void TurretRisesThroughAStretchedScaleAndRemovesItself()
	{
		GameObject turret = new GameObject("Turret");
		GameObject wrapper = Child(turret, "Wrapper");
		GameObject part = Child(wrapper, "part_01");
		GameObject shadow = Child(turret, "Shadow");
		part.SetActive(false);
		shadow.SetActive(false);
		TurretArise arise = turret.AddComponent<TurretArise>();

		arise.ActivateTurret(part.transform, null, null, shadow.transform);
		Assert.True(part.activeSelf && shadow.activeSelf);

		StandInEngine.RunSeconds(0.18f, 0.02f);
		Assert.True(wrapper.transform.localScale.y > 1.3f && wrapper.transform.localScale.x < 0.85f);

		StandInEngine.RunSeconds(0.4f, 0.02f);
		Assert.Equal(Vector3.one, wrapper.transform.localScale);
		Assert.Null(turret.GetComponent<TurretArise>());
	}

	[Fact]
	public void EyeCameraPansWithTheAxesAndZoomsWithTheWheel()
	{
		Camera eye = new GameObject("Eye").AddComponent<Camera>();
		eye.orthographicSize = 20f;
		IsometricEyeCamera rig = new GameObject("EyeRig").AddComponent<IsometricEyeCamera>();

		StandInEngine.Axis("Horizontal", 1f);
		StandInEngine.Axis("Mouse ScrollWheel", 1f);
		StandInEngine.RunFrame();
		Assert.Equal(new Vector3(1f, 0f, -1f), rig.transform.position);
		Assert.Equal(16f, eye.orthographicSize);

		StandInEngine.Axis("Horizontal", 0f);
		StandInEngine.Axis("Mouse ScrollWheel", 0f);
		StandInEngine.MouseButton(2, true);
		StandInEngine.RunFrame();
		Assert.Equal(12f, eye.orthographicSize);
	}
}
