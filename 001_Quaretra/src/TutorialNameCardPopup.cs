/*
 * Tutorial popup that shows a name card from its Param. Both the back key and the back button are
 * passed to the caller's onClickedBackHandler, so the caller decides what back does.
 */
using Ext.Unity3D;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ext.Unity3D.Cdn;
namespace Quaretra
{
    public class TutorialNameCardPopup
        : MessagePopup
    {
        new public class Param
            : MessagePopup.Param
        {
            public NameCardView.Param nameCardParam;
            public System.Action<TutorialNameCardPopup> onClickedSelectHandler;
            public System.Action<TutorialNameCardPopup> onClickedBackHandler;
        }

        [SerializeField]
        NameCardView namecard;               // 명함

        protected override void OnBuild()
        {
            base.OnBuild();

            var param
                 = (Param)paramBuffer;

            SetNamecard(param);
        }

        /// <summary>
        /// Replaces the base back behavior with the caller's handler; nothing happens when no
        /// handler is set.
        /// </summary>
        public override void OnBack()
        {
            var param
               = (Param)paramBuffer;

            if (param.onClickedBackHandler != null)
                param.onClickedBackHandler(this);
        }

        #region 버튼이벤트
        /// <summary>
        /// Same handling as OnBack, for the on-screen back button that passes its GameObject.
        /// </summary>
        public void OnClickBack(GameObject go)
        {
            var param
                = (Param)paramBuffer;

            if (param.onClickedBackHandler != null)
                param.onClickedBackHandler(this);
        }

        #endregion

        #region 셋팅
        /// <summary>
        /// Can be called again with another Param to redraw the card.
        /// </summary>
        public void SetNamecard(Param p)
        {
            namecard.Refresh(p.nameCardParam);
        }
        #endregion
    }
}
