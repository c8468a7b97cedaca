/*
 * Shows a scrolling list of friends to invite, fetched from the current social platform one page
 * at a time. Start loads the first page, and OnScroll near the end asks for the next. _loading
 * blocks overlapping requests, and _loadingComplete is set once a short page arrives. Each row's
 * invite button calls InviteUser and records any success, which CloseDialog reports to the
 * delegate stored by SetupDialog.
 */
using System;
using System.Collections.Generic;
using Fillword.Models.Pool;
using Fillwords.Models.Social;
using Fillwords.Utils;
using Fillwords.Utils.Localization;
using Fillwords.Views.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Controllers.Dialogs
{
    public class AppInviteDialogController : BaseDialogController
    {
        /// <summary>
        /// Page size; a page shorter than this counts as the last one.
        /// </summary>
        public int loadBatchSize = 20;
        public RectTransform contentView;
        public RectTransform loadingView;
        public float spacing;

        private Action<bool> _onInviteCompleteDelegate;
        private BaseSocialPlatform _socialPlatform;
        private List<SocialUserInfoView> _userInfoViews;
        private bool _loading;
        private bool _loadingComplete;
        private bool _someoneInvited;

        public void SetupDialog(Action<bool> onInviteCompleteDelegate)
        {
            _onInviteCompleteDelegate = onInviteCompleteDelegate;
        }

        private void Start()
        {
            _socialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
            _userInfoViews = new List<SocialUserInfoView>();

            LoadUserInfos();
        }

        private void LoadUserInfos()
        {
            if (_loading || _loadingComplete) return;

            _loading = true;
            loadingView.gameObject.SetActive(true);

            // The offset is the number of rows already shown, so with 20 per page the second
            // request asks from offset 20.
            _socialPlatform.GetFriendsToInvite(loadBatchSize, _userInfoViews.Count, userInfos =>
            {
                loadingView.gameObject.SetActive(false);
                // With a batch of 20, getting 7 stops further loads; getting exactly 20 allows one
                // more request, even if that one returns nothing.
                _loadingComplete = userInfos.Count < loadBatchSize;

                foreach (var userInfo in userInfos)
                {
                    var userInfoView = Singleton<GameObjectPool>.Instance.Get(GameObjectPoolType.SocialUserInfo, contentView) as SocialUserInfoView;
                    userInfoView.Setup(userInfo, inviteUserInfo =>
                        {
                            // Disabled while the request runs so the same user can't be invited
                            // twice at once; it is hidden on success and enabled again on failure.
                            userInfoView.inviteButton.interactable = false;
                            _socialPlatform.InviteUser(inviteUserInfo.Id, LocalizedStringHelper.Instance.LocalizedString("Invite.Message"), (result) =>
                                {
                                    if (result)
                                    {
                                        _someoneInvited = true;
                                        userInfoView.inviteButton.gameObject.SetActive(false);
                                    }
                                    else
                                    {
                                        userInfoView.inviteButton.interactable = true;
                                    }
                                }
                            );
                        }
                    );
                    _userInfoViews.Add(userInfoView);
                }

                // Lays out all rows again, not only the new ones, and the content height grows
                // with them.
                Layout();

                _loading = false;
            });
        }

        /// <summary>
        /// Stacks rows downward from the top with spacing between them and sizes the content to the
        /// total: two 100-high rows with spacing 10 sit at y 0 and -110, and the content is 220
        /// high.
        /// </summary>
        private void Layout()
        {
            var yOffset = 0f;
            foreach (var userInfoView in _userInfoViews)
            {
                userInfoView.RectTransform.anchoredPosition = new Vector2(userInfoView.RectTransform.anchoredPosition.x, -yOffset);
                yOffset += userInfoView.RectTransform.rect.height + spacing;
            }

            contentView.sizeDelta = new Vector2(contentView.sizeDelta.x, yOffset);
        }

        public void OnScroll(Vector2 scrollPosition)
        {
            // Any y below 0.1 requests the next page; calls made while loading or after the last
            // page return at once in LoadUserInfos.
            if (scrollPosition.y < 0.1f)
            {
                LoadUserInfos();
            }
        }

        public override void CloseDialog()
        {
            base.CloseDialog();

            if (_onInviteCompleteDelegate != null)
            {
                _onInviteCompleteDelegate(_someoneInvited);
            }

            // Runs after base.CloseDialog has started the fade; the rows are destroyed right away,
            // before the dialog object itself.
            foreach (var userInfoView in _userInfoViews)
            {
                Destroy(userInfoView.gameObject);
            }
        }
    }
}
