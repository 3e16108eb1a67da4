// Stand-in for the Spine runtime's AtlasPage, named by TextureLoader in src/Spine; no atlas is loaded here.
namespace Spine {
	public class AtlasPage {
	}
}
