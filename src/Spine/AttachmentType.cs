/*
 * Four lowercase attachment kinds in the Spine namespace, with region as value zero.
 */
namespace Spine {
	public enum AttachmentType {
		region, boundingbox, mesh, skinnedmesh
	}
}
