// Builds in code the scene Unity would load: one object per controller (GameController's first),
// every empty object field of the game's scripts filled with a blank object of its type, then the
// values, objects and button bindings a scene would hold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Creates and owns every object of the built scene; Objects, components and prefabs record what
/// was made, and the lookups below search only those records.
/// </summary>
public class Scene
{
	// Part rows of the garage panel and staff rows of the office, in Parts order.
	static readonly string[] PartRows = { "FTires", "FSuspension", "Steering", "Exhaust", "RSuspension", "Electronics", "RTires", "Cooling", "Chasis",
		"FWing", "Fluids", "Brakes", "Gearbox", "RWing", "ERS", "Aerodynamics", "Engine", "Turbo" };
	/// <summary>
	/// Office staff field prefixes, index for index with PartRows; they differ where the office
	/// fields are shorter, as FSus and RSus. Make builds field names from them: row 1, second hire,
	/// is "FSus2ManButton".
	/// </summary>
	static readonly string[] StaffRows = { "FTires", "FSus", "Steering", "Exhaust", "RSus", "Electronics", "RTires", "Cooling", "Chasis",
		"FWing", "Fluids", "Brakes", "Gearbox", "RWing", "ERS", "Aerodynamics", "Engine", "Turbo" };

	// Array fields get as many blank objects as the code indexes; unlisted arrays get one.
	static readonly Dictionary<string, int> Sizes = new Dictionary<string, int> {
		{ "UIController.PaintCarPriceTexts", 10 }, { "UIController.PaintCarButtons", 10 }, { "UIController.S", 20 }, { "UIController.SButton", 20 },
		{ "UIController.SLvlText", 20 }, { "UIController.SCostText", 20 }, { "UIController.SCurrentMPSPSText", 20 }, { "UIController.SAddMPSText", 20 },
		{ "BuildingModelController.garages", 4 }, { "BuildingModelController.paintGarages", 2 }, { "BuildingModelController.dynos", 2 },
		{ "BuildingModelController.windTunnels", 4 }, { "BuildingModelController.offices", 4 },
		{ "StatsController.partStatsRows", 18 }, { "StatsController.sponsorStatsRows", 20 },
		{ "GameController.rollers", 2 }, { "CarModelController.GarageParts", 2 },
	};

	// Every object and component the scene was built with.
	public readonly List<GameObject> Objects = new List<GameObject>();
	/// <summary>
	/// Only components added through Comp are recorded, so All, Find&lt;T&gt; and Control see those
	/// and nothing added any other way.
	/// </summary>
	readonly List<Component> components = new List<Component>();

	/// <summary>
	/// OfType also yields subclasses and implementers of T, in the order they were added.
	/// </summary>
	public IEnumerable<T> All<T>() => components.OfType<T>();
	/// <summary>
	/// The first object made with that name, ignoring case.
	/// </summary>
	public GameObject Find(string name) => Objects.FirstOrDefault(g => Is(g.name, name));
	/// <summary>
	/// True for a prefab and for anything under it, since the root of the object is checked.
	/// </summary>
	public bool IsPrefab(GameObject g) => prefabs.Contains(g.transform.root.gameObject);
	readonly List<GameObject> prefabs = new List<GameObject>();
	public T Find<T>(string name) where T : Component => All<T>().FirstOrDefault(c => Is(c.gameObject.name, name));
	static bool Is(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

	/// <summary>The button, toggle or slider of that name; "ok" also finds OKButton, and a unique prefix is enough.</summary>
	public Selectable Control(string name)
	{
		var all = All<Selectable>().ToList();
		// Tried in order: exact name, then name plus "Button". "garage" finds GarageButton at this
		// step, though as a prefix it would also match GarageUpgradesButtonNormal.
		var hit = all.FirstOrDefault(c => Is(c.name, name)) ?? all.FirstOrDefault(c => Is(c.name, name + "Button"));
		var prefixed = all.Where(c => c.name.StartsWith(name, StringComparison.OrdinalIgnoreCase)).ToList();
		// A prefix is used only when no name matched and exactly one control starts with it; a
		// prefix shared by several controls gives null.
		return hit ?? (prefixed.Count == 1 ? prefixed[0] : null);
	}

	/// <summary>As a player sees it: active, interactable and not on a panel slid out of view.</summary>
	public static bool Visible(Selectable c)
	{
		// A disabled, non-interactable or inactive control fails at once.
		if (!c.interactable || !c.enabled || !c.gameObject.activeInHierarchy) return false;
		// Any ancestor with an Animator whose isHidden is true hides the control, which is why
		// Make parents buttons under the slide-out panel animators.
		for (Transform t = c.transform; t != null; t = t.parent)
		{
			var a = t.GetComponent<Animator>();
			if (a != null && a.GetBool("isHidden")) return false;
		}
		return true;
	}

	public static Scene Build()
	{
		// A fresh start of the app: no scene objects, no listeners left on static events.
		Engine.Clear();
		// Every static delegate field of the game's assembly that is not readonly is set to null,
		// so no listener from an earlier Scene survives; types with open generic parameters are
		// skipped because their static fields cannot be set through reflection.
		foreach (Type t in typeof(GameController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly) f.SetValue(null, null);
		var s = new Scene();
		// All the building happens in Make.
		s.Make();
		return s;
	}

	GameObject Obj(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		// Every object goes into Objects so Find can reach it.
		Objects.Add(go);
		if (parent != null) Put(go, parent);
		return go;
	}

	GameObject Prefab(string name)
	{
		// The prefab stays in Objects but is also listed in prefabs, so taps and the help list
		// pass over it and its children.
		var go = Engine.MakePrefab(Obj(name));
		prefabs.Add(go);
		return go;
	}

	T Comp<T>(GameObject go) where T : Component => (T)Comp(go, typeof(T));
	Component Comp(GameObject go, Type type)
	{
		// Every component passes through here to be recorded in components.
		var c = go.AddComponent(type);
		components.Add(c);
		return c;
	}

	T Add<T>(string name, Vector3 position = default) where T : Component
	{
		var go = Obj(name);
		// The object has no parent, so this is its world position.
		go.transform.position = position;
		return Comp<T>(go);
	}

	static void Put(Component child, Component parent) => Put(child.gameObject, parent.gameObject);
	/// <summary>
	/// With false the child keeps its local values under the new parent, so a world position has to
	/// be set after Put, as Zone does.
	/// </summary>
	static void Put(GameObject child, GameObject parent) => child.transform.SetParent(parent.transform, false);
	/// <summary>
	/// Looks up a public instance field by exact name; GetField returns null for any other name and
	/// GetValue on that throws, so every PartRows and StaffRows name must be a public field of
	/// UIController.
	/// </summary>
	static object FieldValue(object o, string field) => o.GetType().GetField(field).GetValue(o);
	/// <summary>
	/// Listeners are added in the order given, which is the order a click runs them: the drive
	/// offer's Yes closes its panel before Drive runs.
	/// </summary>
	static void On(Button b, params UnityAction[] calls) { foreach (var c in calls) b.onClick.AddListener(c); }
	T Box<T>(T c, Vector3 size, Vector3 center) where T : Component
	{
		// Adds the collider to the component's own object and returns the component, so calls can
		// chain.
		var box = Comp<BoxCollider>(c.gameObject);
		box.size = size;
		box.center = center;
		return c;
	}

	Button NewButton(string name, GameObject parent, params UnityAction[] calls)
	{
		// A new child of parent with a Button wired to calls.
		var b = Comp<Button>(Obj(name, parent));
		On(b, calls);
		return b;
	}

	void Make()
	{
		// Controllers come first, each on its own root object. Fields set explicitly before
		// FillAll keep their values, because FillAll fills only null fields.
		var game = Add<GameController>("GameController");
		Add<SaveController>("SaveController");
		var state = Add<StateController>("StateController");
		Add<MoneyController>("MoneyController");
		var ui = Add<UIController>("UI");
		var modal = Add<ModalPanelController>("ModalPanel");
		var tutorial = Add<TutorialController>("Tutorial");
		var language = Add<LanguageController>("Language");
		var anim = Add<AnimationController>("Animations");
		var iap = Add<IAPController>("IAP");
		Add<PurchaserController>("Purchaser");
		var ads = Add<AdController>("Ads");
		var plugins = Add<PluginsController>("Plugins");
		var services = Add<GameServicesController>("GameServices");
		Add<NotificationController>("Notifications");
		var stats = Add<StatsController>("Stats");
		var sounds = Add<SoundsController>("Sounds");
		var graphics = Add<GraphicsController>("Graphics");
		var particles = Add<ParticlesController>("Particles");
		var models = Add<BuildingModelController>("BuildingModels");
		var carModel = Add<CarModelController>("CarModel");
		Add<SteamClickHandle>("Steam");
		var traffic = Add<PublicCarPoolController>("Traffic");
		Add<TouchControl>("Touch");

		// The camera: a straight-down overview of the map; the building pans keep every building in view.
		var camera = Add<Camera>("Main Camera", new Vector3(0, 900, 0));
		// Pitch 90 points the camera straight down from 900 above the origin.
		camera.transform.eulerAngles = new Vector3(90, 0, 0);
		var cameraMove = Comp<CameraMoveController>(camera.gameObject);
		cameraMove.garageCameraPosition = new Vector3(0, 900, -30);
		cameraMove.officeCameraPosition = new Vector3(-40, 900, 40);
		cameraMove.aeroCameraPosition = new Vector3(40, 900, 40);
		cameraMove.paintCameraPosition = new Vector3(-40, 900, -40);
		cameraMove.dynoCameraPosition = new Vector3(40, 900, -40);
		cameraMove.shopCameraPosition = new Vector3(0, 900, -60);
		cameraMove.twirlComponent = Comp<RotateScript>(camera.gameObject);
		cameraMove.twirlComponent.speed = new Vector3(0, 0, 360);

		// The buildings, each with its focus pose, and the two cars of the garage.
		ClickHandle Building(string name, Buildings type, Vector3 at, Vector3 size, Vector3 camPos, Vector3 camRot)
		{
			// The box centre is raised by half the box height so the box stands on the ground: the
			// Garage's 60-high box has its centre at y 30.
			var h = Box(Add<ClickHandle>(name, at), size, new Vector3(0, size.y / 2, 0));
			h.building = type;
			h.cameraPosition = camPos;
			h.cameraRotation = camRot;
			return h;
		}
		var garage = Building("Garage", Buildings.Garage, Vector3.zero, new Vector3(160, 60, 120), new Vector3(0, 150, -220), new Vector3(30, 0, 0));
		var paint = Building("PaintGarage", Buildings.Paint, new Vector3(-150, 0, -220), new Vector3(100, 50, 100), new Vector3(-150, 160, -420), new Vector3(30, 0, 0));
		var dyno = Building("Dyno", Buildings.Dyno, new Vector3(150, 0, -220), new Vector3(100, 50, 100), new Vector3(150, 160, -420), new Vector3(30, 0, 0));
		var aero = Building("WindTunnel", Buildings.Aero, new Vector3(150, 0, 220), new Vector3(100, 50, 140), new Vector3(150, 160, 20), new Vector3(35, 0, 0));
		var office = Building("Office", Buildings.Office, new Vector3(-150, 0, 220), new Vector3(100, 80, 100), new Vector3(-150, 160, 20), new Vector3(35, 0, 0));
		var shop = Building("Shop", Buildings.Shop, new Vector3(0, 0, -280), new Vector3(60, 40, 60), new Vector3(0, 120, -440), new Vector3(30, 0, 0));
		var parking = new Vector3(-50, 3, 0);
		var carRight = Box(Add<CarClickHandle>("Car", new Vector3(50, 3, 0)), new Vector3(20, 10, 40), new Vector3(0, 2, 0));
		carRight.BonusStartTime = 2f;
		stats.carRight = carRight.gameObject;
		// The racing car starts at parking, with its box centred on its own origin.
		var car = Box(Add<CarMoveController>("RaceCar", parking), new Vector3(20, 10, 40), Vector3.zero);
		car.curvePointCount = 100;
		car.resolution = 100;
		car.maxSpeed = 600;
		car.maxAcceleration = 4;
		car.maxDeceleration = 3;
		car.rotationSpeed = 30;
		car.lapsToMake = 3;

		// The daily reward waits hidden on the map until SetEveryDayReward shows it.
		var reward = Box(Add<ClickToShowUI>("DailyReward", new Vector3(0, 0, 300)), new Vector3(40, 60, 40), new Vector3(0, 30, 0));
		// Assigned before FillAll, so Fill leaves it as the tappable DailyReward object.
		game.everyDayBonus = reward.gameObject;
		// A collectible on the map flies up to the camera when tapped.
		Box(Add<CollectionClickHandle>("Collectible", new Vector3(-250, 0, 0)), new Vector3(30, 30, 30), new Vector3(0, 15, 0));

		// The seven paths, each on the object GameController shows while it is driven, with a zone
		// at its start that sets the car going; the race loop slows before its bends.
		AccelerationZone Zone(GameObject path, Vector3 at, AccelerationState st)
		{
			// Each zone is a child of its path, so it is hidden and shown with that path.
			var z = Box(Comp<AccelerationZone>(Obj("Zone", path)), new Vector3(60, 40, 60), Vector3.zero);
			z.transform.position = at;
			// Layer 2 keeps the zones out of the help list in Session.
			z.gameObject.layer = 2;
			z.GetComponent<BoxCollider>().isTrigger = true;
			z.accelerationState = st;
			return z;
		}
		BezierPoint[] Path(GameObject path, bool closed, params Vector3[] pts)
		{
			int n = pts.Length;
			var points = new List<BezierPoint>();
			for (int i = 0; i < n; i++)
			{
				var p = Comp<BezierPoint>(Obj("Point" + i, path));
				p.position = pts[i];
				// Tangent = (next − previous) / 6, and an open path uses the point itself at its
				// ends. At the race start, i = 0: (250,3,1450) minus (250,3,950) is (0,0,500), so
				// the handles sit about 83.3 before and after it along z.
				Vector3 tangent = (pts[closed ? (i + 1) % n : Math.Min(i + 1, n - 1)] - pts[closed ? (i + n - 1) % n : Math.Max(i - 1, 0)]) / 6f;
				p.handle1 = pts[i] - tangent;
				p.handle2 = pts[i] + tangent;
				points.Add(p);
			}
			// A closed path repeats its first point object at the end, so the seven race points
			// become eight entries.
			if (closed) points.Add(points[0]);
			// Every path, open or closed, gets an Accelerate zone on its first point.
			Zone(path, pts[0], AccelerationState.Accelerate);
			return points.ToArray();
		}
		// The race loop starts here, the drive to the track ends here and the drive back begins
		// here.
		var start = new Vector3(250, 3, 1200);
		game.racePath = Obj("RacePath");
		car.racePoints = Path(game.racePath, true, start, new Vector3(250, 3, 1450), new Vector3(0, 3, 1700), new Vector3(-250, 3, 1450),
			new Vector3(-250, 3, 950), new Vector3(0, 3, 700), new Vector3(250, 3, 950));
		Zone(game.racePath, new Vector3(250, 3, 1400), AccelerationState.Decelerate);
		Zone(game.racePath, new Vector3(0, 3, 1700), AccelerationState.Accelerate);
		Zone(game.racePath, new Vector3(-250, 3, 1000), AccelerationState.Decelerate);
		Zone(game.racePath, new Vector3(0, 3, 700), AccelerationState.Accelerate);
		game.driveToRacetrackPath = Obj("DriveToRacetrackPath");
		car.driveToRacetrackPoints = Path(game.driveToRacetrackPath, false, parking, new Vector3(-50, 3, 120), new Vector3(50, 3, 400), new Vector3(250, 3, 800), start);
		game.driveFromRacetrackPath = Obj("DriveFromRacetrackPath");
		car.driveFromRacetrackPoints = Path(game.driveFromRacetrackPath, false, start, new Vector3(320, 3, 900), new Vector3(150, 3, 450), new Vector3(-50, 3, 100), parking);
		game.driveToPaintPath = Obj("DriveToPaintPath");
		car.driveToPaintPoints = Path(game.driveToPaintPath, false, parking, new Vector3(-60, 3, -100), new Vector3(-150, 3, -160), new Vector3(-150, 3, -220));
		// The return paths are kept garage-first, as the car reverses them.
		game.driveFromPaintPath = Obj("DriveFromPaintPath");
		car.driveFromPaintPoints = Path(game.driveFromPaintPath, false, new Vector3(-150, 3, -220), new Vector3(-150, 3, -160), new Vector3(-60, 3, -100), parking).CustReverse();
		game.driveToDynoPath = Obj("DriveToDynoPath");
		car.driveToDynoPoints = Path(game.driveToDynoPath, false, parking, new Vector3(-40, 3, -100), new Vector3(150, 3, -160), new Vector3(150, 3, -220));
		game.driveFromDynoPath = Obj("DriveFromDynoPath");
		car.driveFromDynoPoints = Path(game.driveFromDynoPath, false, new Vector3(150, 3, -220), new Vector3(150, 3, -160), new Vector3(-40, 3, -100), parking).CustReverse();

		// The race lights: their clip calls LightsEnded when it has played.
		var lights = Add<Animator>("RaceLights", start + new Vector3(0, 30, 0));
		// A clip of 3 seconds with its event at 3 seconds.
		lights.AddClip("Countdown", 3f, (3f, "LightsEnded"));
		Comp<RaceLightsEventHandle>(lights.gameObject);
		game.raceLights = lights.gameObject;
		game.raceCameraPosition = new Vector3(0, 1100, 1200);
		game.raceCameraRotation = new Vector3(90, 0, 0);
		game.minDriveOfferWait = 20;
		game.maxDriveOfferWait = 40;
		game.minRateOfferWait = 60;
		game.maxRateOfferWait = 120;
		game.minResetBonusOfferWait = 60;
		game.maxResetBonusOfferWait = 120;

		// The floating "+RP" text, pooled by UIController.
		var plus = Prefab("PlusText");
		Comp<PlusTextScript>(plus);
		Comp<Text>(plus);
		ui.PlusText = plus;
		ui.flashColor = new Color(1f, 0.85f, 0.2f);

		// Traffic on a road south of the map, out of the way of the paths.
		traffic.prefabs = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			var t = Box(Comp<PublicCarMoveScript>(Prefab("TrafficCar" + i)), new Vector3(20, 10, 8), Vector3.zero);
			// The two traffic prefabs get trigger boxes.
			t.GetComponent<BoxCollider>().isTrigger = true;
			traffic.prefabs[i] = t.gameObject;
		}
		traffic.poolSize = 6;
		// The top pair spawns at x 300, turned by topRotation, and the bottom pair at x -300;
		// within each pair the lanes are 12 apart in z.
		traffic.spawnPositionTopRight = new Vector3(300, 2, -420);
		traffic.spawnPositionTopLeft = new Vector3(300, 2, -432);
		traffic.topRotation = new Vector3(0, 180, 0);
		traffic.spawnPositionBottomRight = new Vector3(-300, 2, -450);
		traffic.spawnPositionBottomLeft = new Vector3(-300, 2, -462);
		traffic.cooldownMin = 2;
		traffic.cooldownMax = 5;
		traffic.speedMin = 1;
		traffic.speedMax = 3;

		iap.PaintCost = 0.99f;
		iap.DynoCost = 0.99f;
		iap.DynoAndPaintCost = 1.49f;
		iap.DriveForFreeCost = 1.99f;
		iap.EarningsBonusOfferCost = 2.99f;
		iap.MoneyAndBonusOfferCost = 4.99f;
		iap.UltimateBundleOfferCost = 9.99f;
		iap.RecalculateWait = 10;
		iap.SlideOfferWaitMin = 60;
		iap.SlideOfferWaitMax = 120;
		ads.minAdWait = 30;
		ads.maxAdWait = 60;
		language.defaultLanguage = "en";
		graphics.limitFPS = true;
		graphics.FPSlimit = 30;
		tutorial.Shop = shop.gameObject;
		// Named so that Control finds "DriveYesButton"; the same button serves ui.DriveOfferButton
		// and tutorial.DriveYesButton.
		var driveYes = Comp<Button>(Obj("DriveYesButton"));
		ui.DriveOfferButton = tutorial.DriveYesButton = driveYes;
		tutorial.DriveNoButton = Comp<Button>(Obj("DriveNoButton"));
		tutorial.DriveCancelButton = Comp<Button>(Obj("DriveCancelButton"));
		// An empty array is not null, so FillAll leaves it alone; the real list is set after
		// FillAll.
		carRight.objectsToMove = new GameObject[0];
		// The hands of HandEnabler come from FillAll and are hidden at the end of Make.
		ui.DrivingHands = Obj("DrivingHands", ui.gameObject);
		Comp<HandEnabler>(ui.DrivingHands);
		var partsList = Comp<Slider>(Obj("PartsList"));
		// Starts at 1, so the first scroll moves it to 0.
		partsList.value = 1;

		// Help buttons, one per help text.
		var help = new Dictionary<HelpUIs, Button>();
		foreach (HelpUIs h in Enum.GetValues(typeof(HelpUIs)))
		{
			// One object per HelpUIs value, named "Help" plus the value and first placed under the
			// UI; several move onto panels below.
			var show = Comp<ShowHelpUI>(Obj("Help" + h, ui.gameObject));
			show.helpUI = h;
			help[h] = Comp<Button>(show.gameObject);
			On(help[h], show.ShowUI);
		}

		// After this call every null object field of the game's scripts holds a blank, so the code
		// below may read fields set nowhere else, such as models.garages.
		FillAll();

		// Ten paints, each with three shades for its spray.
		particles.colors = new[] { new Color(1, 0, 0), new Color(1, 0.5f, 0), new Color(1, 1, 0), new Color(0, 0.8f, 0), new Color(0, 1, 1),
			new Color(0, 0, 1), new Color(0.5f, 0, 1), new Color(1, 0.4f, 0.7f), new Color(1, 1, 1), new Color(0.1f, 0.1f, 0.1f) };
		// The second and third shades are 80% and 60% of each paint: red (1,0,0) gives (0.8,0,0)
		// and (0.6,0,0).
		particles.colors2 = particles.colors.Select(c => new Color(c.r * 0.8f, c.g * 0.8f, c.b * 0.8f)).ToArray();
		particles.colors3 = particles.colors.Select(c => new Color(c.r * 0.6f, c.g * 0.6f, c.b * 0.6f)).ToArray();
		// Index 0 exists because arrays missing from Sizes get one blank.
		particles.carPaintParticles1[0].duration = 2f;
		// objectsToFade are blanks made for ClickHandles, so Blank gave each one a MeshRenderer;
		// this line depends on that.
		foreach (var fade in All<ClickHandle>().SelectMany(h => h.objectsToFade))
			fade.GetComponent<MeshRenderer>().material.SetFloat("_Opacity", 1f);

		// The car models: the right car is the one tapped in the garage, the left one drives.
		foreach (FieldInfo f in typeof(CarModelController).GetFields().Where(f => f.FieldType == typeof(GameObject)))
			Put((GameObject)f.GetValue(carModel), f.Name.EndsWith("L") ? car.gameObject : carRight.gameObject);
		foreach (var part in carModel.GarageParts) Put(part, garage.gameObject);
		carRight.objectsToMove = new[] { carModel.BodyModelR, carModel.FrontWingModelR, carModel.RearWingModelR };
		carModel.FTiresCameraPos = carModel.RTiresCameraPos = new Vector3(80, 30, -40);
		carModel.FSusCameraPos = carModel.RSusCameraPos = new Vector3(20, 30, -40);
		carModel.FWingCameraPos = new Vector3(50, 40, -50);
		carModel.RWingCameraPos = new Vector3(50, 40, 60);
		carModel.AeroCameraPos = new Vector3(50, 70, -70);
		carModel.FTiresCameraRot = carModel.RTiresCameraRot = new Vector3(20, -30, 0);
		carModel.FSusCameraRot = carModel.RSusCameraRot = new Vector3(20, 30, 0);
		carModel.FWingCameraRot = carModel.AeroCameraRot = new Vector3(35, 0, 0);
		carModel.RWingCameraRot = new Vector3(35, 180, 0);
		// The indices stop at the counts in Sizes: four garages, wind tunnels and offices, and two
		// paint garages and dynos. A higher index would be out of range.
		for (int i = 0; i < 4; i++)
		{
			Put(models.garages[i], garage.gameObject);
			Put(models.windTunnels[i], aero.gameObject);
			Put(models.offices[i], office.gameObject);
		}
		for (int i = 0; i < 2; i++)
		{
			Put(models.paintGarages[i], paint.gameObject);
			Put(models.dynos[i], dyno.gameObject);
		}

		// The panels: each building panel holds its slide-out animators, and the buttons sit on them.
		Put(anim.CarUpgradesPanelAnimator, ui.CarAndGaragePanel.transform);
		Put(anim.GarageUpgradesPanelAnimator, ui.CarAndGaragePanel.transform);
		Put(anim.CarUpgradesButtonNormal, ui.CarAndGaragePanel);
		Put(anim.GarageUpgradesButtonNormal, ui.CarAndGaragePanel);
		Put(partsList, anim.CarUpgradesPanelAnimator);
		Put(ui.GarageButton, anim.GarageUpgradesPanelAnimator);
		Put(help[HelpUIs.Garage], anim.GarageUpgradesPanelAnimator);
		Put(anim.PaintGarageUpgradesPanelAnimator, ui.PaintPanel.transform);
		Put(ui.PaintGarageButton, anim.PaintGarageUpgradesPanelAnimator);
		Put(ui.PaintCarButton, anim.PaintGarageUpgradesPanelAnimator);
		Put(anim.DynoGarageUpgradesPanelAnimator, ui.DynoPanel.transform);
		Put(ui.DynoButton, anim.DynoGarageUpgradesPanelAnimator);
		Put(anim.AeroUpgradesPanelAnimator, ui.AeroPanel.transform);
		Put(ui.WindTunnelButton, anim.AeroUpgradesPanelAnimator);
		Put(help[HelpUIs.WindTunnel], anim.AeroUpgradesPanelAnimator);
		Put(anim.OfficeUpgradesPanelAnimator, ui.OfficePanel.transform);
		Put(anim.SponsorUpgradesPanelAnimator, ui.OfficePanel.transform);
		Put(anim.HireUpgradesPanelAnimator, ui.OfficePanel.transform);
		Put(anim.SponsorsButtonNormal, ui.OfficePanel);
		Put(anim.HireButtonNormal, ui.OfficePanel);
		Put(ui.OfficeButton, anim.OfficeUpgradesPanelAnimator);
		Put(help[HelpUIs.Office], anim.OfficeUpgradesPanelAnimator);
		Put(ui.NoOneToShow, anim.HireUpgradesPanelAnimator.gameObject);
		Put(anim.ShopPanelAnimator, ui.ShopPanel.transform);
		foreach (var h in new[] { HelpUIs.FTires, HelpUIs.FSus, HelpUIs.RSus, HelpUIs.RTies, HelpUIs.FWing, HelpUIs.RWing, HelpUIs.Aerodynamics })
			Put(help[h], anim.CarUpgradesPanelAnimator);
		Put(help[HelpUIs.Drive], ui.DriveOfferPanel.transform);

		// Buy buttons: parts, garage and buildings, staff, sponsors, paints.
		for (int i = 0; i < PartRows.Length; i++)
		{
			// Each iteration makes its own copy of i for the lambdas, because all closures of a
			// for loop share one i, and capturing it directly would pass 18 to every button.
			int n = i;
			// Each part row is the UI field named after PartRows[i], and its buy button is the
			// field with "Button" appended.
			var row = (GameObject)FieldValue(ui, PartRows[i]);
			Put(row, anim.CarUpgradesPanelAnimator.gameObject);
			var b = (Button)FieldValue(ui, PartRows[i] + "Button");
			Put(b.gameObject, row);
			On(b, () => ui.AddPartLevel(n));
			for (int k = 1; k <= 2; k++)
			{
				// Staff ids run 0–17 for the first hire of each row and 18–35 for the second: row
				// 0 gives 0 and 18, and row 17 gives 17 and 35.
				int id = i + (k - 1) * PartRows.Length;
				var man = (GameObject)FieldValue(ui, StaffRows[i] + k + "Man");
				Put(man, anim.HireUpgradesPanelAnimator.gameObject);
				var mb = (Button)FieldValue(ui, StaffRows[i] + k + "ManButton");
				Put(mb.gameObject, man);
				On(mb, () => state.BuyPerson(id));
			}
		}
		// The twenty sponsor rows and, below, the ten paint buttons match the Sizes entries for
		// those arrays.
		for (int i = 0; i < 20; i++)
		{
			int id = i;
			Put(ui.S[i], anim.SponsorUpgradesPanelAnimator.gameObject);
			Put(ui.SButton[i].gameObject, ui.S[i]);
			On(ui.SButton[i], () => state.BuySponsor(id));
		}
		for (int i = 0; i < 10; i++)
		{
			int n = i;
			Put(ui.PaintCarButtons[i], anim.PaintGarageUpgradesPanelAnimator);
			On(ui.PaintCarButtons[i], () => state.PreviewPaint(n));
		}
		On(ui.PaintCarButton, state.PaintCar);
		On(ui.GarageButton, () => ui.AddBuildingLevel((int)Buildings.Garage));
		On(ui.PaintGarageButton, () => ui.AddBuildingLevel((int)Buildings.Paint));
		On(ui.DynoButton, () => ui.AddBuildingLevel((int)Buildings.Dyno));
		On(ui.WindTunnelButton, () => ui.AddBuildingLevel((int)Buildings.Aero));
		On(ui.OfficeButton, () => ui.AddBuildingLevel((int)Buildings.Office));
		// Any change of the PartsList value, such as the scroll command in Session, marks the
		// current tutorial step done.
		partsList.onValueChanged.AddListener(v => tutorial.stepDone = true);

		// Tabs of the garage and office panels.
		On(Comp<Button>(anim.CarUpgradesButtonNormal), anim.ToggleCarUpgradesPanel);
		On(Comp<Button>(anim.GarageUpgradesButtonNormal), anim.ToggleGarageUpgradesPanel);
		On(Comp<Button>(anim.SponsorsButtonNormal), anim.ToggleSponsorUpgradesPanel);
		On(Comp<Button>(anim.HireButtonNormal), anim.ToggleHireUpgradesPanel);

		// The slide-out offers open their dialogs.
		On(Comp<Button>(ui.DriveOffer), () => ui.SlideDriveOffer(false), ui.ShowDriveOffer);
		On(Comp<Button>(ui.AdOffer), () => ui.SlideAdOffer(false), ads.ShowVideoAd);
		On(Comp<Button>(ui.BuyOffer), () => ui.SlideBuyOffer(false), iap.ShowBuyOffer);
		On(Comp<Button>(ui.RateOffer), () => ui.SlideRateOffer(false), ui.ShowRateOffer);
		On(Comp<Button>(ui.ResetBonusOffer), () => ui.SlideResetBonusOfferOut(false), () => ui.ShowResetOffer(false), () => ui.PrestigePanel.SetActive(true));

		// The drive offer: yes drives, no and cancel close; either way the next offer is awaited.
		UnityAction closeDrive = () => ui.DriveOfferPanel.SetActive(false);
		Put(driveYes, ui.DriveOfferPanel.transform);
		// Yes closes the panel, drives, then starts the wait for the next offer; No and Cancel do
		// the same without driving.
		On(driveYes, closeDrive, game.Drive, game.StartNewDriveWait);
		foreach (var b in new[] { tutorial.DriveNoButton, tutorial.DriveCancelButton })
		{
			Put(b, ui.DriveOfferPanel.transform);
			On(b, closeDrive, game.StartNewDriveWait);
		}
		Put(ui.DriveRealMoneyOffer, ui.DriveOfferPanel);
		On(Comp<Button>(ui.DriveRealMoneyOffer), iap.BuyDriveForFree);

		// The dialog: its buttons inside its content, No inside its background.
		Put(modal.modalPanelContent, modal.modalPanelObject);
		Comp<SetLestSibling>(modal.modalPanelObject);
		foreach (var c in new Component[] { modal.title, modal.question, modal.yesButton, modal.OKButton, modal.realMoneyButton, modal.RPText, modal.MoneyText })
			Put(c.gameObject, modal.modalPanelContent);
		foreach (var g in new[] { modal.separators, modal.noButtonBackground, modal.RPPlace, modal.MoneyPlace })
			Put(g, modal.modalPanelContent);
		// Status finds No by activeInHierarchy, so hiding its background hides No as well.
		Put(modal.noButton.gameObject, modal.noButtonBackground);
		Put(modal.OKButtonText.gameObject, modal.OKButton.gameObject);
		Put(modal.RealMoneyText.gameObject, modal.realMoneyButton.gameObject);
		Put(modal.RPText.gameObject, modal.RPPlace);
		Put(modal.MoneyText.gameObject, modal.MoneyPlace);

		// The shop: offers and money packs, bought as from the shop's cart.
		var shopPanel = anim.ShopPanelAnimator.gameObject;
		void Sell(GameObject offer, UnityAction buy)
		{
			Put(offer, shopPanel);
			// Every shop button sets the cart type before its buy call.
			On(Comp<Button>(offer), () => plugins.SetCartType((int)CartType.Shop), buy);
		}
		Sell(iap.PaintOffer, iap.BuyPaintGarage);
		Sell(iap.DynoOffer, iap.BuyDyno);
		Sell(iap.DynoAndPaintOffer, iap.BuyDynoAndPaint);
		Sell(iap.DriveForFreeOffer, iap.BuyDriveForFree);
		Sell(iap.EarningsBonusOffer, iap.BuyEarningsBonus);
		Sell(iap.MoneyAndBonusOffer, iap.BuyMoneyAndBonus);
		Sell(iap.UltimateBundleOffer, iap.BuyEverything);
		foreach (Money m in Enum.GetValues(typeof(Money)))
			Sell(Obj(char.ToUpper(m.ToString()[0]) + m.ToString().Substring(1) + "MoneyOffer"), () => iap.BuyMoney((int)m));

		// The top bar, the options and the prestige panel.
		var options = tutorial.optionsPanel;
		Put(options, ui.gameObject);
		// The buttons of the options panel are its children, so Visible passes them only while the
		// panel is open.
		NewButton("OptionsButton", ui.gameObject, () => options.SetActive(true));
		NewButton("OptionsCloseButton", options, () => options.SetActive(false));
		NewButton("PrestigeButton", ui.gameObject, () => ui.PrestigePanel.SetActive(true));
		NewButton("PrestigeResetButton", ui.PrestigePanel, () => ui.PrestigePanel.SetActive(false), game.ConfirmReset);
		NewButton("PrestigeCloseButton", ui.PrestigePanel, () => ui.PrestigePanel.SetActive(false));
		NewButton("AchievementsButton", ui.gameObject, services.ShowAchievements);
		NewButton("LeaderboardsButton", ui.gameObject, services.ShowLeaderboards);
		NewButton("LanguageNextButton", options, () => language.ChangeLanguage(true));
		NewButton("LanguagePreviousButton", options, () => language.ChangeLanguage(false));
		var url = Comp<OpenURL>(Obj("PrivacyButton", options));
		url.URL = "https://example.com/privacy";
		On(Comp<Button>(url.gameObject), url.OpenCustomURL);
		foreach (var t in new[] { tutorial.TutorialOptionsToggle, graphics.ShadowsOption, sounds.MusicOption, sounds.SoundsOption })
			Put(t.gameObject, options);
		Put(language.currentLanguage.gameObject, options);
		// Clicking a toggle flips isOn, and these listeners pass the change on to the controllers.
		tutorial.TutorialOptionsToggle.onValueChanged.AddListener(tutorial.ToggleShowTutorial);
		graphics.ShadowsOption.onValueChanged.AddListener(graphics.ShowShadows);
		sounds.MusicOption.onValueChanged.AddListener(sounds.ToggleMusic);
		sounds.SoundsOption.onValueChanged.AddListener(sounds.ToggleSounds);

		// What a scene keeps hidden until the game shows it.
		var hidden = new List<GameObject> { ui.DriveOffer, ui.AdOffer, ui.BuyOffer, ui.RateOffer, ui.ResetBonusOffer, ui.CarAndGaragePanel, ui.PaintPanel,
			ui.DynoPanel, ui.AeroPanel, ui.OfficePanel, ui.ShopPanel, ui.PrestigePanel, ui.DriveOfferPanel, ui.DrivingHands, ui.DrivePanel,
			modal.modalPanelObject, modal.separators, options, tutorial.ClickHand, tutorial.ShowHand, tutorial.ScrollHand,
			game.newRecordText, game.ghostCar, game.everyDayBonus, game.raceLights, game.racePath, game.driveToRacetrackPath,
			game.driveFromRacetrackPath, game.driveToPaintPath, game.driveFromPaintPath, game.driveToDynoPath, game.driveFromDynoPath };
		var hands = ui.DrivingHands.GetComponent<HandEnabler>();
		// The four hands are HandEnabler fields filled by FillAll.
		hidden.AddRange(new[] { hands.hand1, hands.hand2, hands.hand3, hands.hand4 });
		// Hidden last, after all parenting, so everything under these objects is inactive in the
		// hierarchy too.
		foreach (var g in hidden) g.SetActive(false);
	}

	// Every empty object field of the game's scripts (public or [SerializeField], as Unity keeps
	// them) gets a blank object of its type on a child named after the field.
	void FillAll()
	{
		// done ensures each script is filled only once.
		var done = new HashSet<MonoBehaviour>();
		// Repeats until a pass meets no new script, because Fill can add a game script as a blank,
		// and that script needs its own fields filled in the next pass.
		for (bool more = true; more;)
		{
			more = false;
			// ToList takes a snapshot, since Fill adds components while the pass runs.
			foreach (var c in All<MonoBehaviour>().ToList())
				if (c.GetType().Assembly == typeof(GameController).Assembly && done.Add(c))
				{
					Fill(c);
					more = true;
				}
		}
	}

	void Fill(MonoBehaviour c)
	{
		// Walks from the script's class up through its base classes in the game's assembly.
		// DeclaredOnly at each level reaches private fields of base classes, which GetFields on
		// the subclass would not return.
		for (Type t = c.GetType(); t.Assembly == typeof(GameController).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Skips fields Unity would not serialise, readonly fields and any field that
				// already holds a value. A value-type field always boxes to a non-null value, so
				// it is never touched.
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.GetValue(c) is object) continue;
				Type type = f.FieldType;
				if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
				{
					// The key uses the declaring class name, so a base-class field is sized under
					// the base class; UIController.S gets twenty blanks named S0 to S19.
					int size = Sizes.TryGetValue(t.Name + "." + f.Name, out int n) ? n : 1;
					var a = Array.CreateInstance(type.GetElementType(), size);
					for (int i = 0; i < size; i++) a.SetValue(Blank(type.GetElementType(), f.Name + i, c), i);
					f.SetValue(c, a);
				}
				else if (typeof(UnityEngine.Object).IsAssignableFrom(type))
					f.SetValue(c, Blank(type, f.Name, c));
			}
	}

	UnityEngine.Object Blank(Type type, string name, MonoBehaviour owner)
	{
		if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
		{
			// Types that are neither GameObject nor Component are created bare, with no object in
			// the scene; Activator may call a non-public constructor.
			var o = (UnityEngine.Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		// The blank is a child of its owner, named after the field.
		var go = Obj(name, owner.gameObject);
		// Car parts and the meshes a building fades are models: a mesh and its renderer.
		if (owner is CarModelController || owner is ClickHandle)
		{
			Comp<MeshFilter>(go);
			Comp<MeshRenderer>(go);
		}
		if (type == typeof(GameObject)) return go;
		// A Transform field gets the object's own transform, as an object has exactly one.
		if (type == typeof(Transform)) return go.transform;
		// Comp records the new component; if it is a game script, the next pass of FillAll fills
		// its fields.
		return Comp(go, type);
	}
}
