/*
 * Three wrap modes: MirroredRepeat is value zero, followed by ClampToEdge and Repeat.
 */
namespace Spine {
	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}
}
