using UnityEngine;

// Values kept between levels
public static class Persistance {
	public static bool playFirstBulletTutorial;
	public static bool playFirstFlareTutorial;
}
