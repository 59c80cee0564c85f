/*
 * Builds and recycles the tunnel walls. DoStart picks difficulty constants from
 * PlayerMovement.game_type and collects every "Wall"-tagged object sorted by x. Each wall gets a
 * procedurally shaped mesh and two edge colliders. Update treats the walls as a ring: when the
 * leftmost wall leaves the camera it moves wallCnt positions right and is regenerated for its new
 * index. Treasure, fish school and shapes are likewise moved ahead once passed. Collide starts a
 * short flash of the shared wall material.
 */
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class WallController : MonoBehaviour
{
	/// <summary>
	/// Set in DoStart; other scripts such as Whale read GetMaxLevelX through it.
	/// </summary>
	public static WallController Instance;
	/// <summary>
	/// Global index of the leftmost live wall, which grows without bound; walls[minWallIdx %
	/// wallCnt] is its slot in the ring.
	/// </summary>
	int minWallIdx;
	int wallCnt;
	Wall[] walls;
	public TreasureScript treasure;
	public GameObject player;
	public SchoolController fish_school;

	/// <summary>
	/// Samples per wall, so each outline array holds TEXTURE_W + 2 = 34 points.
	/// </summary>
	int TEXTURE_W = 32;
	int WALL_WIDTH = 14;


	public bool UPDATE_IN_EDITOR;

	/// <summary>
	/// Time of the last Collide call, which the flash in Update counts from.
	/// </summary>
	public float collision_ts = 0;

	public float WALL_UNITS_TO_M = 0.6f;
	float level_width;
	/// <summary>
	/// False until the first Update builds all walls.
	/// </summary>
	bool rendered;
	bool colliding;

	float START_MIN_CLEARANCE = 0.7f;
	float HARD_MIN_CLEARANCE = 0.1f;
	float HARD_TARGET = 5;
	float SQUEEZE_DIST = 50;
	float WALL_LOW = 0.1f;
	float WALL_HIGH = 0.8f;
	public float SQUEEZE_SCALE = 10;
	float SAFE_WALLS = 2;
	float SAFE_HIGH = 0.85f;
	float SAFE_LOW = 0.1f;
	float WALL_TOP = 20;
	float WALL_BOTTOM = -20;	
	/// <summary>
	/// Level length in wall indices; past it the edges spread apart quickly.
	/// </summary>
	float level_walls = 9999999;
	public float SPACESHIP_DISTANCE = 50;
	public float START_OXYGEN_DISTANCE = 40;
	public float TARGET_OXYGEN_DISTANCE = 80;

	public Material wall_material;

	public ShapeController shape_controller;

	public void DoStart()
	{
		WallController.Instance = this;
		Randomish.UpdateSeedDate();
		switch (PlayerMovement.game_type) {
		case (PlayerMovement.GAMETYPE_ZENSHORT):
			// This gives 20 / 14 / 0.6 ≈ 2.38 walls, so the spreading starts inside the third
			// wall.
			level_walls = 20f / WALL_WIDTH / WALL_UNITS_TO_M;
			START_MIN_CLEARANCE = 0.6f;
			HARD_MIN_CLEARANCE = 0.3f;
			HARD_TARGET = 10;
			SAFE_WALLS = 2;
			break;
		case (PlayerMovement.GAMETYPE_ZEN):
			START_MIN_CLEARANCE = 0.6f;
			HARD_MIN_CLEARANCE = 0.35f;
			HARD_TARGET = 3;
			// This gives 300000 / 14 / 0.6 ≈ 35714 walls.
			level_walls = 300000f / WALL_WIDTH / WALL_UNITS_TO_M;
			SAFE_WALLS = 2;
			break;
		case (PlayerMovement.GAMETYPE_ARCADE):
			START_MIN_CLEARANCE = 0.25f;
			HARD_MIN_CLEARANCE = 0.13f;
			HARD_TARGET = 1;
			level_walls = 300000f / WALL_WIDTH / WALL_UNITS_TO_M;
			SAFE_WALLS = 1;
			break;
		}
		level_width = level_walls * WALL_WIDTH;
		startWalls();
		resetWalls();
	}

	void startWalls()
	{
		// Sorting by x makes slot i the i-th wall from the left, which resetWalls relies on when
		// it gives slot i index i.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Wall").OrderBy(obj => obj.transform.position.x).ToArray();
		walls = new Wall[objs.Length];
		for (int i = 0; i < objs.Length; i++) {
			walls[i] = objs[i].GetComponent<Wall>();
		}
		minWallIdx = 0;
		wallCnt = walls.Length;

		// The same dark base colour is restored when a collision flash ends.
		wall_material.SetColor("_Color", new Color(0.01f, 0, 0, 1));
	}

	//init the points for a wall
		
	void calc_points(int wallIdx, out Vector2[] points_top, out Vector2[] points_bot)
	{
		float dx = 1.0f / TEXTURE_W;
		points_top = new Vector2[TEXTURE_W + 2];
		points_bot = new Vector2[TEXTURE_W + 2];
		points_top[0].x = -0.5f;
		points_top[0].y = WALL_TOP;
		points_bot[0].x = -0.5f;
		points_bot[0].y = WALL_BOTTOM;
		for (int i = 0; i < TEXTURE_W + 1; i++)
		{
			float x = wallIdx + dx * i;
			//min distance between two edges. The wave it hard to tune, so the tunel become to thin. To let it smaller only in difficult parts, we're varying it here
			float min_clearance = Mathf.Lerp(START_MIN_CLEARANCE, HARD_MIN_CLEARANCE, x / HARD_TARGET);
			float free_space = WALL_HIGH - WALL_LOW - min_clearance;
			int rnd_i = Randomish.seed_date;
			float low_height = WALL_LOW + free_space * Mathf.Sin (x * 2) / 2 + 0.5f;
			// Here the product is scaled by (WALL_HIGH - WALL_LOW) * 0.5 rather than 0.25, so it
			// spans 0 to 1.4, and Mathf.Lerp clamps anything above 1.
			float squ = (WALL_HIGH - WALL_LOW) * 0.5f * (1 + Mathf.Sin (SQUEEZE_SCALE * (x - rnd_i % 71))) * (1 + Mathf.Sin(1.3f * SQUEEZE_SCALE * (x - rnd_i % 13)));
			float top = Mathf.Lerp(low_height + min_clearance / 2, WALL_HIGH, squ);
			float bot = Mathf.Lerp(low_height - min_clearance / 2, WALL_LOW, squ);
			if (x > level_walls) {
				float dif = Mathf.Pow(x - level_walls, 4);
				top += dif;
				bot -= dif;
			} else if (x < SAFE_WALLS) {
				var u = x / SAFE_WALLS;
				top = Mathf.Lerp(SAFE_HIGH, top, u);
				bot = Mathf.Lerp(SAFE_LOW, bot, u);
			}

			points_top[i + 1].x = i * dx - 0.5f;
			points_top[i + 1].y = top - 0.5f;
			points_bot[i + 1].x = i * dx - 0.5f;
			points_bot[i + 1].y = bot - 0.5f;
		}
	}


	void calc_points_zen(int wallIdx, out Vector2[] points_top, out Vector2[] points_bot)
	{
		float dx = 1.0f / TEXTURE_W;
		// Point 0 is a corner at WALL_TOP or WALL_BOTTOM. TEXTURE_W + 1 samples then run from
		// local x -0.5 to 0.5, so wall n's last sample (x = n + 1) meets wall n+1's first and the
		// outlines join.
		points_top = new Vector2[TEXTURE_W + 2];
		points_bot = new Vector2[TEXTURE_W + 2];
		points_top[0].x = -0.5f;
		points_top[0].y = WALL_TOP;
		points_bot[0].x = -0.5f;
		points_bot[0].y = WALL_BOTTOM;
		for (int i = 0; i < TEXTURE_W + 1; i++)
		{
			float x = wallIdx + dx * i;
			// The clearance narrows linearly from START to HARD over the first HARD_TARGET walls,
			// then stays at HARD because Lerp clamps. In zen at x = 1.5 it is 0.6 → 0.35 at t =
			// 0.5, giving 0.475.
			float min_clearance = Mathf.Lerp(START_MIN_CLEARANCE, HARD_MIN_CLEARANCE, x / HARD_TARGET);
			float free_space = WALL_HIGH - WALL_LOW - min_clearance;
			int rnd_i = Randomish.seed_date;
			// The sine term 0.25 * (s1 + s2) + 0.5 lies in 0..1, so the gap centre stays between
			// WALL_LOW + clearance/2 and WALL_HIGH - clearance/2.
			float low_height = WALL_LOW + min_clearance / 2  + free_space * (0.25f * (Mathf.Sin(x * 7) + Mathf.Sin (x * 3)) + 0.5f);
			// Each factor lies in 0..2, so squ lies in 0..1. At 1 the edges pull back to WALL_HIGH
			// and WALL_LOW, and the seed_date offsets shift this squeeze pattern per seed.
			float squ = 0.25f * (1 + Mathf.Sin (SQUEEZE_SCALE * (x - rnd_i % 71))) * (1 + Mathf.Sin(1.3f * SQUEEZE_SCALE * (x - rnd_i % 13)));
			float top = Mathf.Lerp(low_height + min_clearance / 2, WALL_HIGH, squ);
			float bot = Mathf.Lerp(low_height - min_clearance / 2, WALL_LOW, squ);
			// Past the level end the edges separate by (x - level_walls)^4: one wall beyond adds
			// 1, two walls beyond add 16.
			if (x > level_walls) {
				float dif = Mathf.Pow(x - level_walls, 4);
				top += dif;
				bot -= dif;
			} else if (x < SAFE_WALLS) {
				var u = x / SAFE_WALLS;
				top = Mathf.Lerp(SAFE_HIGH, top, u);
				bot = Mathf.Lerp(SAFE_LOW, bot, u);
			}

			// Subtracting 0.5 maps heights from 0..1 into local -0.5..0.5, matching the x range.
			points_top[i + 1].x = i * dx - 0.5f;
			points_top[i + 1].y = top - 0.5f;
			points_bot[i + 1].x = i * dx - 0.5f;
			points_bot[i + 1].y = bot - 0.5f;
		}
	}


	void calc_points_arcade(int wallIdx, out Vector2[] points_top, out Vector2[] points_bot)
	{
		float dx = 1.0f / TEXTURE_W;
		points_top = new Vector2[TEXTURE_W + 2];
		points_bot = new Vector2[TEXTURE_W + 2];
		points_top[0].x = -0.5f;
		points_top[0].y = WALL_TOP;
		points_bot[0].x = -0.5f;
		points_bot[0].y = WALL_BOTTOM;
		for (int i = 0; i < TEXTURE_W + 1; i++)
		{
			float x = wallIdx + dx * i;
			float min_clearance = Mathf.Lerp(START_MIN_CLEARANCE, HARD_MIN_CLEARANCE, x / HARD_TARGET);
			float free_space = WALL_HIGH - WALL_LOW - min_clearance;
			int rnd_i = Randomish.seed_date;
			float low_height = WALL_LOW + min_clearance / 2  + free_space * (0.25f * (Mathf.Sin(x * 5) + Mathf.Sin (x * 3)) + 0.5f);
			float squ = (Mathf.Sin (SQUEEZE_SCALE * (x - (rnd_i % 71))) + 1) * (Mathf.Sin(1.3f * SQUEEZE_SCALE * (x - rnd_i % 13)) + 1) / 4;
			// This widens the gap where the centre line is steep, because the inner term is the
			// derivative of 0.25 * (sin 5x + sin 3x) and is at most 2. The factor therefore lies
			// between 1 and about 1.57.
			min_clearance = min_clearance * (1 + 0.2f * Mathf.Pow(Mathf.Abs(0.25f * (3 * Mathf.Cos(3 * x) + 5 * Mathf.Cos(5 * x))), 1.5f));
			float top = Mathf.Lerp(low_height + min_clearance / 2, WALL_HIGH, squ);
			float bot = Mathf.Lerp(low_height - min_clearance / 2, WALL_LOW, squ);
			if (x > level_walls) {
				float dif = Mathf.Pow(x - level_walls, 4);
				top += dif;
				bot -= dif;
			} else if (x < SAFE_WALLS) {
				// Arcade uses SAFE_WALLS = 1, so u reaches 1 at x = 1. Below x = 0.5, u is
				// negative and Lerp clamps it, keeping the safe heights.
				var u = (x - 0.5f) / SAFE_WALLS * 2; // *2 because we start at 0.5
				top = Mathf.Lerp(SAFE_HIGH, top, u);
				bot = Mathf.Lerp(SAFE_LOW, bot, u);
			}

			points_top[i + 1].x = i * dx - 0.5f;
			points_top[i + 1].y = top - 0.5f;
			points_bot[i + 1].x = i * dx - 0.5f;
			points_bot[i + 1].y = bot - 0.5f;
		}
	}


	void fillWall(Wall wall, int wallIdx)
	{
		Vector2[] points_top;
		Vector2[] points_bot;

		// Only arcade uses its own shape; every other game type, including the short zen, uses
		// calc_points_zen.
		switch (PlayerMovement.game_type) {
		case (PlayerMovement.GAMETYPE_ARCADE):
			calc_points_arcade(wallIdx, out points_top, out points_bot);
			break;
		default:
			calc_points_zen(wallIdx, out points_top, out points_bot);
			break;
		}
		// 1. define mesh filters for the wall that will be rendered 
		MeshFilter filter = wall.GetComponent<MeshFilter>();
		// The mesh is created once per wall and later cleared and refilled when the wall is
		// reused.
		if (!filter.mesh) {
			filter.mesh = new Mesh();
		}

		// 2. set the wall boundaries by collecting points from wallidx + i
		Vector3[] vertices = new Vector3[points_top.Length * 2 * 2];
		for (int i = 0; i < points_top.Length; i++) {
			vertices[2 * i] = new Vector3(points_top[i].x, WALL_TOP);
			vertices[2 * i + 1] = new Vector3(points_top[i].x, points_top[i].y);
			vertices[2 * (points_top.Length + i)] = new Vector3(points_bot[i].x, WALL_BOTTOM);
			vertices[2 * (points_top.Length + i) + 1] = new Vector3(points_bot[i].x, points_bot[i].y);
		}

		Vector2[] uv = new Vector2[vertices.Length];
		// Each of the n - 1 steps adds a quad to the top band and one to the bottom band, 12
		// indices in all. The bottom indices are ordered differently so both bands keep the same
		// clockwise winding.
		int[] triangles = new int[12 * (points_top.Length - 1)]; 
		for (int i = 0; i < points_top.Length - 1; i++) {
			int k = 12 * i;
			triangles[k + 0] = 2 * i;
			triangles[k + 1] = 2 * (i + 1) + 1;
			triangles[k + 2] = 2 * i + 1;
			triangles[k + 3] = 2 * i;
			triangles[k + 4] = 2 * (i + 1);
			triangles[k + 5] = 2 * (i + 1) + 1;
			triangles[k + 6] = 2 * (points_top.Length + i) + 0;
			triangles[k + 6 + 1] = 2 * (points_top.Length + i) + 1;
			triangles[k + 6 + 2] = 2 * (points_top.Length + i + 1) + 1;
			triangles[k + 6 + 3] = 2 * (points_top.Length + i) + 0;
			triangles[k + 6 + 4] = 2 * (points_top.Length + i + 1) + 1;
			triangles[k + 6 + 5] = 2 * (points_top.Length + i + 1) + 0;
		}
		for (int i = 0; i < uv.Length; i++)
			uv[i] = new Vector2(vertices[i].x, vertices[i].z);
		
		//set the mesh
		filter.mesh.Clear();
		filter.mesh.vertices = vertices;
		filter.mesh.uv = uv;
		filter.mesh.triangles = triangles;
		filter.mesh.RecalculateNormals();

		// Expects two EdgeCollider2D components: the first takes the top outline, the second the
		// bottom, both including the corner point 0.
		EdgeCollider2D[] cols = wall.GetComponents<EdgeCollider2D>();
		cols[0].points = points_top;
		cols[1].points = points_bot;
		// Stored so move_treasure can read edge heights from a live wall.
		wall.set_points(points_top, points_bot);
	}

	void resetWalls()
	{
		// Recreates the fish and treasure generators, then rebuilds every slot as index
		// 0..wallCnt-1 from the left.
		rnd_fish = new Randomish(1);
		rnd_treasure = new Randomish(2);
		for (int wallIdx = 0; wallIdx < wallCnt; wallIdx++)
		{
			fillWall(walls[wallIdx], wallIdx);
			updateWallPosition(walls[wallIdx], wallIdx);
		}
		minWallIdx = 0;
		move_fish_school();
	}

	void updateWallPosition(Wall wall, int idx)
	{
		Vector3 pos = wall.gameObject.transform.position;
		// Index 37, for example, lands at x = 518.
		pos.x = idx * WALL_WIDTH;
		wall.gameObject.transform.position = pos;
	}

	
	void requestTexture(int wallIdx)
	{
		// The slot is chosen by modulo, but the shape is computed from the full index, so the
		// tunnel keeps varying along the level.
		fillWall(walls[wallIdx % wallCnt], wallIdx);
	}

	
	void Update()
	{
		// Rebuilds on the first frame, or on every frame in the editor outside play mode when
		// UPDATE_IN_EDITOR is set.
		if (!rendered || (Application.isEditor && !Application.isPlaying && UPDATE_IN_EDITOR)) {
			resetWalls(); 
			rendered = true;
		}
		var minWall = walls[minWallIdx % wallCnt];
		float cameraX = Camera.main.transform.position.x + Camera.main.orthographicSize;
		// If the camera's right edge is left of the leftmost wall, the camera has moved back, so
		// the walls are rebuilt from index 0.
		if (cameraX < minWall.gameObject.transform.position.x) {
			resetWalls();
		}

		var minX = Camera.main.transform.position.x - Camera.main.orthographicSize;
		// The leftmost wall is recycled once the camera's left edge passes its x plus
		// localScale.x. With 5 walls and minWallIdx 3, slot 3 becomes index 8 at x = 112.
		if (minX > minWall.gameObject.transform.position.x + minWall.gameObject.transform.localScale.x) {
			var newWallIdx = minWallIdx + wallCnt;
			EdgeCollider2D[] cols = minWall.GetComponents<EdgeCollider2D>();
			// Both colliders are reset and made triggers before fillWall gives them the new
			// outlines.
			cols[0].Reset();
			cols[0].isTrigger = true;
			cols[1].Reset();
			cols[1].isTrigger = true;
			updateWallPosition(minWall, newWallIdx);
			requestTexture(newWallIdx);
			minWallIdx++;
		}
		if (Camera.main.transform.position.x - Camera.main.orthographicSize > treasure.renderer.bounds.max.x) {
			move_treasure();
		}
		// The fish school moves once it is 5 units behind the camera's left edge.
		if (minX > fish_school._posBuffer.x + 5) {
			move_fish_school();
		}
		if (minX > shape_controller.getMaxX()) {
			move_shape();
		}
		if (colliding) {
			float dt = Time.time - collision_ts;
			if (dt < 0.5f) {
				// The grey fades from 1 to 0 over half a second, so dt = 0.25 gives 0.5. After
				// that the dark base colour returns and the flash ends.
				float grey = Mathf.Lerp(1.0f, 0.0f, dt * 2);
				wall_material.SetColor("_Color", new Color(grey, grey, grey, 1));
			} else {
				wall_material.SetColor("_Color", new Color(0.01f, 0, 0, 1));
				colliding = false;
			}
		}
		shape_controller.DoUpdate (Camera.main.transform.position.x);
	}

	Randomish rnd_fish;

	public void move_fish_school()
	{
		float x_new = player.transform.position.x + rnd_fish.next_x(17, 37);
		fish_school.gameObject.transform.position = new Vector3(x_new, 0, 0);
		var scale = rnd_fish.next_x(0.1f, 0.2f);
		fish_school.gameObject.transform.localScale = new Vector3(scale, scale, scale);
		fish_school.SetWaypointPosition(new Vector3(rnd_fish.next_x(x_new, x_new + 4), rnd_fish.next_x(-8, 8), 0));
	}

	public void move_shape()
	{
		shape_controller.MoveForward(); //generate shape and size
	}

	Randomish rnd_treasure;

	public void move_treasure()
	{
		// The treasure target is 37 units ahead of the player. treasure.off() is called past the
		// level end, yet placement still continues.
		var x = player.transform.position.x + 37;
		if (x > GetMaxLevelX()) {
			treasure.off();
		}
		var wall1 = walls[minWallIdx % wallCnt];
		// Counts whole walls from the leftmost wall to x. For example, x = 100 with the leftmost
		// wall at 56 gives 3.
		var wall2IdxDif = (int)((x - wall1.gameObject.transform.position.x) / WALL_WIDTH);
		var wall2 = walls[(minWallIdx + wall2IdxDif) % wallCnt];
		// The fraction of x within a wall is scaled to a sample index. For x = 100, 100 / 14 ≈
		// 7.14, giving 0.14 × 32 → 4, and the +1 below skips corner point 0.
		var idx_in_wall = (int)(TEXTURE_W * Mathf.Repeat(x / WALL_WIDTH, 1));
		var top = wall2.get_top(idx_in_wall + 1);
		var bot = wall2.get_bot(idx_in_wall + 1);
		var height = top.y - bot.y;	
		float dst = bot.y + height * rnd_treasure.next_x(0.2f, 0.8f);
		var scale = wall2.transform.localScale;
		// The local edge point is scaled by the wall's localScale and offset by its position to
		// get world coordinates.
		var nxt_treasure_point = wall2.gameObject.transform.position + new Vector3(scale.x * top.x, scale.y * dst, 0);
		// The last argument is true when the gap is taller than 0.5 local units.
		treasure.move(nxt_treasure_point, false, height > 0.5f);
	}

	public void Collide()
	{
		collision_ts = Time.time;
		colliding = true;
	}

	public float GetMaxLevelX()
	{
		// World x of the level end. For the short zen mode this is about 2.38 × 14 ≈ 33.3.
		return level_walls * WALL_WIDTH;
	}
}
