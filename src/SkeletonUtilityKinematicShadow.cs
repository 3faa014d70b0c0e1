/*
 * Clones this object into a physics copy that drives the original's bones. Start strips physics
 * from the original and pairs the copy's rigid bones with original bones by name. Each FixedUpdate
 * moves the copy's root onto the original and copies the paired local poses back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkeletonUtilityKinematicShadow : MonoBehaviour {

	/// <summary>
	/// Parent for the copy; if null, Start uses this object's root.
	/// </summary>
	public Transform parent;

	/// <summary>
	/// Maps a copy bone to its original bone and is filled once in Start.
	/// </summary>
	private Dictionary<Transform, Transform> shadowTable;
	private GameObject shadowRoot;
	public bool hideShadow = true; //Hides the shadow GameObject in the hierarchy.

	void Start () {
		shadowRoot = Instantiate(gameObject);

		if(hideShadow){
			shadowRoot.hideFlags = HideFlags.HideInHierarchy;
		}

		if(parent == null) {
			shadowRoot.transform.parent = transform.root;
		}
		else {
			shadowRoot.transform.parent = parent;
		}

		shadowTable = new Dictionary<Transform, Transform>();

		Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());

		shadowRoot.transform.position = transform.position;
		shadowRoot.transform.rotation = transform.rotation;
		// Measures the world length of one local x unit. For example, an x scale of 2 gives 2, so
		// an anchor of (0.5,0,0) becomes (1,0,0) on the copy, whose scale is reset to one.
		Vector3 p = transform.TransformPoint(Vector3.right);
		float distance = Vector3.Distance(transform.position, p);
		shadowRoot.transform.localScale = Vector3.one;

		//Match the anchors to the current scale
		Joint[] joints = shadowRoot.GetComponentsInChildren<Joint>();
		foreach (Joint joint in joints) {
			joint.connectedAnchor *= distance;
		}

		// Physics lives only on the copy, so the original loses its joints, bodies and colliders.
		Joint[] oldJoints = GetComponentsInChildren<Joint>();
		foreach (Joint j in oldJoints) {
			Destroy(j);
		}

		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in rigidbodies) {
			Destroy(r);
		}
		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders) {
			Destroy(c);
		}

		SkeletonUtilityBone[] suBones = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
		SkeletonUtilityBone[] boneComponents = GetComponentsInChildren<SkeletonUtilityBone>();
		foreach (SkeletonUtilityBone b in boneComponents) {
			if (b.gameObject == gameObject)
				continue;

			// Skips copy bones without a Rigidbody; Add throws if one copy bone is matched twice.
			foreach (SkeletonUtilityBone s in suBones) {
				if (s.GetComponent<Rigidbody>() == null)
					continue;

				if (s.boneName == b.boneName) {
					shadowTable.Add(s.transform, b.transform);
					break;
				}
			}
		}

		foreach (SkeletonUtilityBone s in suBones) {
			Destroy(s);
		}
	}

	void FixedUpdate () {
		// Needs a Rigidbody on the copy's root, which is moved to follow the original.
		shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
		shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);

		foreach (KeyValuePair<Transform, Transform> pair in shadowTable) {
			pair.Value.localPosition = pair.Key.localPosition;
			pair.Value.localRotation = pair.Key.localRotation;
		}
	}
}
