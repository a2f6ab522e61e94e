/*
 * A scenario dialog: an id and an array of items. Each item has a character name, text, an image
 * path, and whether the image is aligned left or right.
 */
using System;
using Geom3d;

namespace Shared.Battle {
	public struct PVEDialog {
		public string ID;
		public PVEDialogItem[] Items;
	}

	public struct PVEDialogItem {
		public bool ControlledUnit;
		public String CharacterName;
		public String Text;
		public String ImagePath;
		public PVEImageAlign ImageAlign;
	}

	public enum PVEImageAlign {
		Left,
		Right
	}
}
