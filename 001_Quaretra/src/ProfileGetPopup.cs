/*
 * Shows one or several newly obtained profile items: isSolo picks between a single-item layout and
 * a set layout, and exactly one of them is active. The description goes to the label of whichever
 * layout is shown.
 */
using System.Collections.Generic;
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    /// <summary>
    /// プロフィール獲得.
    /// </summary>
    public class ProfileGetPopup : Popup
    {
        public class Param : Popup.Param
        {
            /// <summary>
            /// Item parameters in display order.
            /// </summary>
            public List<ProfileItemView.Param> profileParam;
            public bool isSolo;
            public string description;
        }

        // -------------------------------------------------------------------------
        [Header("Solo")]
        [SerializeField]
        private GameObject soloLayout;
        [SerializeField]
        private ProfileItemView soloProfile;
        [SerializeField]
        private Text soloProfileDesc;

        [Header("Set")]
        [SerializeField]
        private GameObject setLayout;
        [SerializeField]
        private ProfileItemView[] setProfiles;
        [SerializeField]
        private Text setProfileDesc;

        // -------------------------------------------------------------------------
        protected override void OnBuild()
        {
            base.OnBuild();
            var p = (Param)paramBuffer;

            if (p.isSolo)
            {
                // Solo mode reads only profileParam[0], so the list needs at least one entry;
                // further entries are ignored.
                soloLayout.SetActive(true);
                setLayout.SetActive(false);
                // -------------------------------------------- 
                soloProfile.UpdateProfile(p.profileParam[0]);
                soloProfileDesc.text = p.description;
            }
            else
            {
                // Set mode fills one view per list entry, so profileParam.Count must not exceed
                // setProfiles.Length; views past Count are not updated.
                soloLayout.SetActive(false);
                setLayout.SetActive(true);
                // --------------------------------------------
                for (var step = 0; step < p.profileParam.Count; step++)
                {
                    setProfiles[step].UpdateProfile(p.profileParam[step]);
                }

                setProfileDesc.text = p.description;
            }
        }
    }
}
