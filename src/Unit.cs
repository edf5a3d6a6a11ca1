/*
 * Handles one rotating ring of segments. SetInfo sets its spin speed and gives each child segment
 * one of two materials, Update spins it while the game is neither stopped nor over, and
 * Splinterring turns every child into a physics body pushed apart before the ring is destroyed.
 */
using UnityEngine;

// Unit是角色来回抽的每一关
public class Unit : MonoBehaviour
{
	public float speed;
	bool rotate = true;

	// 设置信息 rotateSpeed：转速 passModels：通过的位置
	public void SetInfo(float rotateSpeed, params sbyte[] passModels)
	{
		speed = rotateSpeed;

		// Children whose index is listed in passModels get modelMaterials[0] and all others get
		// modelMaterials[1]; the counter is sbyte to match passModels' element type.
		for (sbyte i = 0; i < transform.childCount; i++) {
			if (System.Array.IndexOf(passModels, i) == -1) {
				transform.GetChild(i).GetChild(0).GetComponent<MeshRenderer>().material = Manager.instance.modelMaterials[1];
			} else {
				transform.GetChild(i).GetChild(0).GetComponent<MeshRenderer>().material = Manager.instance.modelMaterials[0];
			}
		}
	}

	void Update()
    {
		if (Manager.instance.stop || Manager.instance.over) return;
		if (!rotate) return;
		// speed is degrees per frame about the vertical axis.
		transform.Rotate(Vector3.up, speed);
	}

	// Unit的碰撞
	public void Splinterring(int passCount)
    {
		rotate = false;
		// More passes throw harder: passCount 2 gives 1.5, so each push is 300.
		float multiple = 1 + passCount * 0.25f;
		for (sbyte i = 0; i < transform.childCount; i++) {
			Rigidbody child = transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
			// Disabling the segment's collider lets the pieces fly off without hitting anything.
			child.transform.GetChild(0).GetComponent<MeshCollider>().enabled = false;
			// Every piece is first pushed up, tilted by a random angle in the z axis.
			child.AddForceAtPosition(Quaternion.Euler(0, 0, Random.Range(-30, 30)) * Vector3.up * 200 * multiple, child.centerOfMass);
			// Pieces facing between 240 and 300 degrees get a sideways push instead of the outward
			// one, split at 270.
			if (child.transform.eulerAngles.y > 240 && child.transform.eulerAngles.y < 270) {
				child.AddForceAtPosition(-Vector3.right * 200 * multiple, child.centerOfMass);
				continue;
			}
			if (child.transform.eulerAngles.y >= 270 && child.transform.eulerAngles.y < 300) {
				child.AddForceAtPosition(Vector3.right * 200 * multiple, child.centerOfMass);
				continue;
			}
			// Pushes the piece away from the vertical axis through the world origin, so pieces
			// farther out get a stronger push.
			child.AddForceAtPosition(Quaternion.Euler(0, 0, Random.Range(-30, 30)) * (child.position - new Vector3(0, child.position.y, 0)) * 200 * multiple, child.centerOfMass);
		}
		// The ring, with all its pieces, is removed 1.5 s later.
		Destroy(gameObject, 1.5f);
	}
}
