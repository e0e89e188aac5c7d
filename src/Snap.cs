/*
 * Snaps a horizontal scroller to the nearest entry of snapPoints after a mouse or touch release
 * and eases its anchored x toward that point. Start preselects a page from lastPlayedLevel: 0–20
 * gives 0, 21–40 gives 1, and 41–60 gives 2. Any other value leaves -1, so there is no snapping
 * until the first release.
 */
using System.Linq;
using UnityEngine;

public class Snap : MonoBehaviour
{
		
		public RectTransform scroller;
		public float[] snapPoints;
		private float[] distances;
		private float minValue = float.MaxValue;
		private int minIndex = -1;

		public int index = -1;

		public float snapSpeed = 10f;
		public float toSnapPoint;

		// Use this for initialization
		void Start ()
		{

				distances = new float[snapPoints.Length];
				Debug.Log (GameConstants.fromScreen);
				Debug.Log (GameConstants.themeNumber);
				if (GameConstants.lastPlayedLevel >= 0 && GameConstants.lastPlayedLevel <= 20) {
						index = 0;
				} else if (GameConstants.lastPlayedLevel >= 21 && GameConstants.lastPlayedLevel <= 40) {
						index = 1;
				} else if (GameConstants.lastPlayedLevel >= 41 && GameConstants.lastPlayedLevel <= 60) {
						index = 2;
				}
		}

		// Update is called once per frame
		void Update ()
		{
				if (Input.GetMouseButtonUp (0)) {
						// Example: x = -350 with snapPoints {0, -400, -800} gives distances 350,
						// 50 and 450, so index becomes 1.
						for (int i = 0; i < snapPoints.Length; i++) {
								distances [i] = Mathf.Abs (scroller.anchoredPosition.x - snapPoints [i]);
								if (distances [i] < minValue) {
										minValue = distances [i];
								}
						}

						for (int i = 0; i < distances.Length; i++) {
								// If two points are equally near, the later index wins.
								if (distances [i] == distances.Min ()) {
										index = i;
								}
						}
				}

				if (index != -1)
						toSnapPoint = snapPoints [index];

				if (!Input.GetMouseButton (0) && index != -1) {
						// Each frame covers snapSpeed × deltaTime of the remaining gap, for
						// example 10 × 0.016 = 16% at 60 fps. It runs only while the button is up,
						// so dragging is not fought.
						scroller.anchoredPosition = Vector2.Lerp (scroller.anchoredPosition, new Vector2 (snapPoints [index], scroller.anchoredPosition.y), snapSpeed * Time.deltaTime);
				}
		}
}
