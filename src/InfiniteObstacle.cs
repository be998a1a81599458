/*
 * Recycles a scenery obstacle ahead of a player moving along +z. Once the player has passed it,
 * Update calls ReUse, which picks a spot further ahead and probes it with raycasts, and Plant then
 * moves the obstacle there. Plant also rerolls size and rotation, hides the children over ground
 * tagged Water, and starts a grow animation that Update advances each frame. In tutorial mode,
 * placements stay on one side of a corridor around a fixed x.
 */
using UnityEngine;

public class InfiniteObstacle : MonoBehaviour {
	public enum SIDE {left, right}
	public float scaleChangeMin = 0.8f;
	public float scaleChangeMax = 1.2f;
	public float tiltMagnitude = 2f;
	public int plantDistance = 180;
	public float reUseDistance = 40f;
	public float spawnWidth = 50f;
	
	private float tutorialCanyonWidth = 40f;
	private SIDE side;
	private bool isTutorial;
	private Transform player;
	private Vector3 originalScale;
	private Vector3 targetScale;
	private Vector3 shrinkScale;
	private Vector3 rot;
	private float scaleChange;
	private int plantAnchor;
	private float xAnchor;
	private bool growing = false;
	private float growTime;
	public Transform colliderTransform;
	public Transform meshRenderTransform;
	public float shrinkScaleMagnitude = 0.01f;
	private bool obstacleEnabled = true;

	// Use this for initialization
	void Start () {
		// Captured once before any rescaling, so every target and shrink scale is a multiple of
		// the mesh's own scale; selectRandomVariables depends on it.
		originalScale = meshRenderTransform.localScale;
		player = GameObject.FindGameObjectWithTag("Player").transform;
		selectRandomVariables();
	}
	
	// Update is called once per frame
	void Update () {
		if(player == null){
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}
		// Fires once the player is more than reUseDistance past the obstacle; with 40, a player at
		// z 250 recycles an obstacle at z 209 but not one at 210.
		if(player.position.z - reUseDistance > transform.position.z){
			ReUse();
		}
		if(growing){
			GrowMesh();
			// Lerp clamps growTime at 1, so after one second the mesh is already at targetScale
			// and the animation ends.
			if(Mathf.Abs(meshRenderTransform.localScale.magnitude - targetScale.magnitude) < 0.01f || growTime >= 1f){
				growing = false;
				SetScales(targetScale);
			}
		}
	}
	void GrowMesh(){
		growTime += Time.deltaTime;
		meshRenderTransform.localScale = Vector3.Lerp(shrinkScale,targetScale,growTime);
	}
	void SetScales(Vector3 scale){
		meshRenderTransform.localScale = scale;
		colliderTransform.localScale = scale;
	}
	void selectRandomVariables(){
		scaleChange = Random.Range(scaleChangeMin, scaleChangeMax);
		targetScale = originalScale * scaleChange;
		rot = new Vector3(Random.Range(-tiltMagnitude, tiltMagnitude),Random.Range(0f,360f),Random.Range(-tiltMagnitude, tiltMagnitude));
	}

	public void SetTutorialObstacle(SIDE s){
		side = s;
		isTutorial = true;
		player = GameObject.FindGameObjectWithTag("Player").transform;
		// Retries in ReUse place tutorial obstacles relative to this x, fixed at call time, not
		// the player's current x.
		xAnchor = player.transform.position.x;
	}

	void ReUse(){
		// SetAnchor gives the starting z, and each recycle moves it forward by plantDistance, e.g.
		// 0, 180, 360. The integer Random.Range(-2, 2) jitters z by -2 to 1.
		plantAnchor += plantDistance;
		
		Vector3 placementLocation;
		if(!isTutorial){
			placementLocation = new Vector3(player.position.x + Random.Range(-spawnWidth, spawnWidth), transform.position.y, plantAnchor + Random.Range(-2, 2));
		}
		else{
			if(side == SIDE.left){
				placementLocation = new Vector3(player.position.x + Random.Range(-spawnWidth, -tutorialCanyonWidth), transform.position.y, plantAnchor + Random.Range(-2, 2));
			}
			else{
				// Tutorial obstacles land between tutorialCanyonWidth and spawnWidth on one side,
				// so with 40 and 50 they fall 40 to 50 units out, leaving an open lane 80 wide.
				placementLocation = new Vector3(player.position.x + Random.Range(tutorialCanyonWidth, spawnWidth), transform.position.y, plantAnchor + Random.Range(-2, 2));
			}
		}
		bool validPlacement = false;
		int i = 0;
		while(!validPlacement){
			if(!isTutorial){
				placementLocation = new Vector3(player.position.x + Random.Range(-spawnWidth, spawnWidth), transform.position.y, plantAnchor + Random.Range(-2, 2));
			}
			else{
				if(side == SIDE.left){
					placementLocation = new Vector3(xAnchor + Random.Range(-spawnWidth, -tutorialCanyonWidth), transform.position.y, plantAnchor + Random.Range(-2, 2));
				}
				else{
					placementLocation = new Vector3(xAnchor + Random.Range(tutorialCanyonWidth, spawnWidth), transform.position.y, plantAnchor + Random.Range(-2, 2));
				}
			}
			validPlacement = CheckPlacement(placementLocation);
			i++;
			// After the eleventh candidate the last one is accepted anyway, which bounds the loop.
			if(i > 10){
				validPlacement = true;
			}
		}
		Plant(placementLocation);
	}

	bool CheckPlacement(Vector3 pos){
		// Casts four horizontal rays 6 units long from 1.5 above the spot; any hit rejects it,
		// keeping obstacles apart.
		float range = 6;
		float raycastHeight = 1.5f;

		Vector3 raycastPos = new Vector3(pos.x,pos.y + raycastHeight, pos.z);

		if(Physics.Raycast(raycastPos, Vector3.left, range)){
			return false;
		}
		if(Physics.Raycast(raycastPos, Vector3.right, range)){
			return false;
		}
		if(Physics.Raycast(raycastPos, Vector3.forward, range)){
			return false;
		}
		if(Physics.Raycast(raycastPos, Vector3.back, range)){
			return false;
		}
		return true;
	}
	void ReUseCollectable(){
		float minHeight = 4f;
		float maxHeight = 36f;
		float xOffset = 20f;
		transform.position = new Vector3(player.position.x + Random.Range(-xOffset, xOffset), Random.Range(minHeight, maxHeight), transform.position.z+170+Random.Range(-2, 2));
	}

	public void SetAnchor(int z){
		plantAnchor = z;
	}
	
	void Plant(Vector3 placementLocation, bool enableObstacle = true){
		RaycastHit hit;
		Vector3 raycastPos = new Vector3(placementLocation.x, placementLocation.y + 4, placementLocation.z);

		// The ray starts 4 above the spot and is 8 long, so ground must lie within 4 units of its
		// y. A miss only logs and keeps the previous enabled state.
		if(Physics.Raycast(raycastPos, Vector3.down, out hit,8)){
			if(hit.collider.gameObject.tag == "Water"){
				DisableObstacle();
			}
			else{
				EnableObstacle();
			}
		}
		else{
			Debug.Log("Error! Water check raycast missed all the things");
		}
	
		selectRandomVariables();
		shrinkScale = originalScale * (shrinkScaleMagnitude);
		// The mesh starts tiny while the collider takes the full target size at once.
		meshRenderTransform.localScale = shrinkScale;
		colliderTransform.localScale = targetScale;
		transform.position = placementLocation;
		transform.eulerAngles = rot;
		growTime = 0;
		growing = true;
		
	}

	public void UpdateSpawnStats(float plant_distance, float spawn_width, float min_scale = 0.8f, float max_sccale = 1.2f){
		// Truncated to whole units, e.g. 180.7 becomes 180.
		this.plantDistance = (int) plant_distance;
		this.spawnWidth = spawn_width;
		this.scaleChangeMin = min_scale;
		this.scaleChangeMax = max_sccale;
	}
	public void EnableObstacle()
	{
		if(obstacleEnabled){
			return;
		}
		obstacleEnabled = true;
		foreach (Transform child in transform){
    		child.gameObject.SetActive(true);
		}
	}
	public void DisableObstacle()
	{
		obstacleEnabled = false;
		foreach (Transform child in transform){
    		child.gameObject.SetActive(false);
    		}
	}
}
