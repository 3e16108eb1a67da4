/*
 * Contract for loading a texture for an AtlasPage from a path and unloading a texture object.
 */
using System;

namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		void Unload (Object texture);
	}
}
