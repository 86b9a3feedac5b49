/*
 * Scene controller for the home: it collects every HomePart beneath it, routes their build
 * attempts through the top menu's upgrade button and keeps each part's view in step with
 * HomeState. A part is offered for building only while the top menu is open and all its required
 * parts are built. When TryBuy succeeds the part animates, is stored as built under its GameObject
 * name, and every part is refreshed. The back button closes the menu or returns to the town.
 */
using DG.Tweening;
using Home;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using Zenject;

namespace Home
{
    public class MainHome : MainBase
    {
        [SerializeField]
        private Transform ui;
        [SerializeField]
        private SGButton buttonBack;
        [SerializeField]
        private HomeTopMenu topMenu;

        [SerializeField]
        ParalaxManager paralax;

        private HomePart[] homeParts;
        private HomeState state;

        [Inject]
        private void Init(HomeState state)
        {
            this.state = state;
        }

        protected override void Awake()
        {
            base.Awake();
            ui.gameObject.SetActive(true);
            // The true argument includes inactive parts, so hidden ones still get wired and
            // refreshed.
            homeParts = GetComponentsInChildren<HomePart>(true);
            buttonBack.Clicked += onClickBack;
            foreach (HomePart part in homeParts)
                part.OnTryBuild += onTryBuy;
        }

        protected override void Start()
        {
            base.Start();
            Camera.main.Focus(CameraSetup.Default, 5.4f, 5f, 5.1f, Ease.InOutCubic);
            paralax.ScrollAllToOrigin(Vector2.down, 5f, Ease.InOutQuad);
            UpdateHome();

            Music.FadeInside(0f);
            Ambient.Play(AmbientId.Home);
        }


        private void onClickBack(SGButton b)
        {
            if (topMenu.IsOpen)
            {
                // Closing is ignored while an upgrade is in progress.
                if (!TopMenu.Upgrading)
                    topMenu.Close();
            }
            else
            {
                sceneManager.NavigateTo(ScenesId.Town);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            buttonBack.Clicked -= onClickBack;
            foreach (HomePart part in homeParts)
                part.OnTryBuild -= onTryBuy;
        }

        private void onTryBuy(HomePart part)
        {
            if (topMenu.ButtonUpgrade.TryBuy())
            {
                part.Build();
                // State keys are GameObject names, so each part's name must match a key in
                // HomeState or Get throws.
                state.Set(part.name, true);
                UpdateHome();
            }
        }

        public void UpdateHome()
        {
            foreach (HomePart part in homeParts)
                part.UpdateView(state.Get(part.name), topMenu.IsOpen && state.AreBuilt(part.RequiredParts));
        }

    }
}
