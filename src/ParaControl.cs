/*
 * Drives a segmented worm boss: the head steers toward the player, the body parts follow its
 * recorded trail, and a bullet fires every Interval seconds. Head positions and rotations go into
 * a ring buffer every 0.03 s, and each part reads an older entry. CoreDestroyed switches to a
 * destruction sequence that shakes the head, darkens all child sprites, flashes, removes the parts
 * and after 5 s loads NextScene.
 */
using UnityEngine;

public class ParaControl : MonoBehaviour {
	public Transform Head;
	public Transform BulletPoint;
	public SpriteRenderer VisualHead;
	public Transform[] Parts;
	public GameObject explode2;
	public FlushController flush;
	public GameObject enemyBullet;
	const int maxList = 6000;
	float[] xList = new float[maxList];
	float[] yList = new float[maxList];
	Quaternion[] dirList = new Quaternion[maxList];
	int head = 0;
	float t = 0;
	float t2 = 0;
	float t3 = 0;
	Vector3 Headpos = new Vector3(0, 0, 0);
	Vector3 Headup = new Vector3(0, 0, 0);
	int DesState;
	public bool Destroyed = false;
	public GameManager GM;
	public string NextScene;
	public float Interval = 2;

	public float vel = 0.1f;
	public float RotationSpeed = 0.1f;
	float NowDir = 180;

	SpriteRenderer[] sprites;


	[System.Obsolete]
	void Start () {
		sprites = this.GetComponentsInChildren<SpriteRenderer>();
		Head.rotation = Quaternion.EulerAngles(0f, 0f, 180f);
		// Filling the whole buffer with the start pose keeps the parts stacked on the head until
		// real samples arrive.
		for (int i = 0; i < maxList; i++) {
			xList[i] = Head.position.x;
			yList[i] = Head.position.y;
			dirList[i] = Head.rotation;
		}
		GM = GameManager.instance;
	}

	[System.Obsolete]
	void Update () {
		t += Time.deltaTime;
		t2 += Time.deltaTime;
		t3 += Time.deltaTime;
		if (!Destroyed) {
			if (Head != null) {
				Headpos = Head.position;
				Headup = Head.up;
			}
			BodyUpdate();
			Vector3 playerPos = Player.instance.transform.position;
			// Speed ranges from vel to 3 times vel as sin(t2) swings between -1 and 1.
			HeadMovement(playerPos, vel * (Mathf.Sin(t2) + 2));
			if (t3 > Interval) {
				t3 = 0;
				Instantiate(enemyBullet, BulletPoint.position - Vector3.forward,
					Quaternion.Euler(0, 0, transform.eulerAngles.z));
			}
		}
		else {
			Head.position = Headpos + new Vector3(Random.Range(-0.1f, +0.1f), Random.Range(-0.1f, +0.1f),
				Random.Range(-0.1f, +0.1f));
			if (VisualHead) {
				VisualHead.color = Color.Lerp(VisualHead.color, Color.black, Time.deltaTime);
			}
			for (int i = 0; i < sprites.Length; i++) {
				if (sprites[i] != null) {
					sprites[i].color = Color.Lerp(sprites[i].color, Color.black, Time.deltaTime);
				}
			}

			// Destruction steps: an explosion, a 3 s wait, a flash, removal of the parts and the
			// visual head, then the scene change 5 s later.
			if (DesState == 0) {
				if (explode2) {
					Instantiate(explode2, new Vector3(transform.position.x, transform.position.y, transform.position.z + 3),
						Quaternion.identity);
				}
				t = 0;
				DesState = 1;

			}


			if (DesState == 1) {
				if (t > 3) {
					DesState++;
				}
			}

			if (DesState == 2)
			{
				flush.Flash();
				DesState++;
			}

			if (DesState == 3)
			{
				for (int i = 0; i < Parts.Length; i++)
				{
					if (Parts[i] != null)
					{
						Destroy(Parts[i].gameObject);
					}
				}
				Destroy(VisualHead.gameObject);
				DesState++;

				t = 0;
			}


			if (DesState == 4)
			{
				if (t > 5)
				{
					GM.ChangeScene(NextScene);
					Destroy(Head.gameObject);
				}
			}
		}
	}
	void BodyUpdate() {
		if (t > 0.03f) {
			t = 0;
			xList[head] = Headpos.x;
			yList[head] = Headpos.y;
			dirList[head] = Head.rotation;
			head++;
			if (head >= maxList) {
				head = 0;
			}
		}
		for (int i = 0; i < Parts.Length; i++) {
			// Part i reads 13 samples per place behind head; with head 5 and i 0 the index is -8,
			// the C# remainder keeps the sign, and it wraps to 5992.
			int index = head - (i + 1) * 13;
			index %= maxList;
			if (index < 0) {
				index += maxList;
			}
			Parts[i].position = new Vector3(xList[index], yList[index], Headpos.z);
			Parts[i].rotation = dirList[index];
		}
	}
	[System.Obsolete]
	void HeadMovement(Vector3 playerPos, float vel) {
		Vector3 direction = (playerPos - Headpos).normalized;
        float cosA = Vector3.Dot(Headup, direction);

		// Turns at RotationSpeed per second toward the side of the head's up vector the player
		// lies on; when cosA is within 0.01 of zero the heading holds.
		if (Mathf.Abs(cosA) >= 0.01f) {
			if (0 <= cosA) {
				NowDir += Time.deltaTime * RotationSpeed;
			}
			else if (0 > cosA) {
				NowDir -= Time.deltaTime * RotationSpeed;
			}
		}
		Head.localRotation = Quaternion.EulerAngles(0f,0f,NowDir);
		// Moves forward along the head's local x axis.
		Head.Translate(Time.deltaTime * new Vector3(vel, 0, 0));
	}
	public void CoreDestroyed() {
		Destroyed = true;
	}
}
