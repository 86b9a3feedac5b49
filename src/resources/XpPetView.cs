using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace resources {
    /// <summary>
    /// Level and xp bar of the equipped pet, on the pet avatar.
    /// </summary>
    public class XpPetView : SGBehaviour {
        [SerializeField] private Text level;
        [SerializeField] private Bar xpBar;

        private XpPet xpPet;

        [Inject]
        private void Init(XpPet xpPet) {
            this.xpPet = xpPet;
        }

        public void UpdateView() {
            int lvl = xpPet.Level;
            level.text = lvl.Str();
            // The bar shows the xp gained inside the current level.
            xpBar.Set(xpPet.Value - xpPet.GetTotalXpFromLevel(lvl), xpPet.Needed);
        }
    }
}
