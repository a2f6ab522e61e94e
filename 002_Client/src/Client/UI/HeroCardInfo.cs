/*
 * Plain value bundle for one hero card: its id, name, level, portrait and role icon paths, price
 * and divider colour.
 */
using UnityEngine;
using static Shared.Meta.ItemMall;

namespace Client.UI {
	public struct HeroCardInfo {
		public short ID;
		public string heroName;
		public short heroLevel;
		public string heroPortraitPath;
        public string heroRoleIconPath;
        public Price price;
		public UnityEngine.Color dividerColor;
    }
}
