/*
 * Holds the game's tuning numbers, model and resource path names, and leaderboard and achievement
 * IDs as static members, so other classes read them without an instance. The multipliers are
 * per-level growth factors. Parts, the garage, the office, and the paint and dyno buildings raise
 * them to the current level to get costs and earnings.
 */
using UnityEngine;



public class Constants : MonoBehaviour
{
	/// <summary>
	/// A part's cost grows by this factor per level; RPPS_MULTIPLIER compounds the earnings of each
	/// part level.
	/// </summary>
	public const float RP_COST_MULTIPLIER = 1.25f;
	public const float RPPS_MULTIPLIER = 1.02f;
	/// <summary>
	/// Garage cost factor per level; RPPT_MULTIPLIER minus one is the fraction by which the
	/// garage's earnings step grows each level.
	/// </summary>
	public const float COST_PER_TAP_MULTIPLIER = 1.15f;
	public const float RPPT_MULTIPLIER = 1.12f;
	public const float MONEY_COST_MULTIPLIER = 1.3f;
	public const float MPS_MULTIPLIER = 1.03f;
	/// <summary>
	/// The office's cost triples with each level.
	/// </summary>
	public const float COST_OFFICE_MULTIPLIER = 3f;
	/// <summary>
	/// Cost factor for the dyno and paint garage from level 1 on; BONUS_MULTIPLIER raised to the
	/// level is their earnings multiplier.
	/// </summary>
	public const float BONUS_COST_MULTIPLIER = 1.2f;
	public const float BONUS_MULTIPLIER = 1.02f;
	/// <summary>
	/// Cap for the combined car speed bonus: Part spreads the 0.8 above 1 across all part weights.
	/// </summary>
	public const float MAX_PARTS_MULTIPLIER = 1.8f;

	//coraz wieksze wymagania na te wszystkie lapy
	public const float DRIVE_GOAL_MULTIPLIER = 1.88f;
	public const float DRIVE_COST_MILTIPLIER = 1.87f;
	public const float DRIVE_PRIZE_MULTIPLIER = 1.87f;
	public const float FIRST_DRIVE_GOAL = 700000f;
	public const float FIRST_DRIVE_COST = 40000f;
	public const double FIRST_DRIVE_PRIZE = 2300000.0;

	/// <summary>
	/// Static but neither const nor readonly, so any code can change it at run time.
	/// </summary>
	public static float START_CAMERA_HEIGHT = 800f;
	/// <summary>
	/// readonly fixes only the array reference; its elements can still be overwritten.
	/// </summary>
	public static readonly double[] PAINT_CAR_PRICES = {1000000.0,1000000.0,1000000.0,500000000.0,500000000.0,500000000.0,10000000000000.0,10000000000000.0,10000000000000.0,10000000000000.0 };

	public static readonly Vector3 CAR_CENTER_POSITION = new Vector3 (0, 14f, 1f);
	public static readonly Vector3 CAR_LEFT_POSITION = new Vector3 (-70, 3f, 70);
	public static readonly Vector3 CAR_RIGHT_POSITION = new Vector3 (70, 3f, 70);

	public const string F1_GAME_OBJECT_NAME = "/F1_";
	//car parts names
	public const string BODY_NAME = "Body Model";
	public const string FRONT_SUSPENSION_NAME = "Front Suspension Model";
	public const string REAR_SUSPENSION_NAME = "Rear Suspension Model";
	public const string TIRE_NAME = "Tire Model";
	public const string STEERING_NAME = "Steering Model";
	public const string EXHAUST_NAME = "Exhaust Model";
	public const string ELECTRONICS_NAME = "Electronics Model";
	public const string COOLING_NAME = "Cooling Model";
	public const string CHASIS_NAME = "Chasis Model";
	public const string FRONT_WING_NAME = "Front Wing Model";
	public const string REAR_WING_NAME = "Rear Wing Model";
	public const string FLUIDS_NAME = "Fluids Model";
	public const string BRAKES_NAME = "Brakes Model";
	public const string GEARBOX_NAME = "Gearbox Model";
	public const string ERS_NAME = "ERS Model";
	public const string ENGINE_NAME = "Engine Model";
	public const string TURBO_NAME = "Turbo Model";

	//buildings names
	public const string GARAGE_NAME = "Garage Model";
	public const string PAINT_GARAGE_NAME = "Paint Garage Model";
	public const string DYNO_GARAGE_NAME = "Dyno Garage Model";
	public const string WIND_TUNNEL_NAME = "Wind Tunnel Model";
	public const string OFFICE_NAME = "Office Model";

	public const string MODELS_PATH = "Models/";
	public const string TEXTURES_PATH = "Textures/";
	public const string CARPARTS_TEXTURES_PATH = "CarParts/";
	public const string BUILDINGS_TEXTURES_PATH = "Buildings/";
	public const string F1_MODELS_PATH = "Models/F1/";
	public const string BUILDINGS_MODELS_PATH = "Models/Buildings/";
	public const string GARAGE_PATH = "Garage/";
	public const string MATERIALS_PATH = "Materials/";
	public const string MATERIAL_NAME = "Material";

	//leaderboard name
	public static string totalRPLeadID = "totalrp";
	public static string totalMoneyLeadID = "totalmoney";
	public static string lapRecordLeadID = "laprecords";

	//achievements unlock ID
	public static string acheivOneTimeID = "clickonetime";
	public static string acheiv10KTimesID = "clicktenthousandtimes";
	public static string acheiv100KTimesID = "clickonehundredthousandtimes";
	public static string acheivMillionID = "millionaire";
	public static string acheivBillionID = "billionaire";
	public static string acheivTillionID = "trillionaire";
	public static string acheivRichieID = "richierich";
	public static string acheivRichestID = "richestmanintheworld";
}
