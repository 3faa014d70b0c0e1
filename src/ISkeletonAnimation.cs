/*
 * Defines a SkeletonRenderer callback type and an interface exposing a Skeleton, LateUpdate and
 * three bone-update events.
 */
using Spine;
public delegate void UpdateBonesDelegate (SkeletonRenderer skeletonRenderer);

public interface ISkeletonAnimation {
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;
	void LateUpdate();
	Skeleton Skeleton { get; }
}
