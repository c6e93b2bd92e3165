/*
 * Popup for choosing a server and, optionally, a redirect server address, returned through a
 * Result. Server buttons call OnSelectServer with an object whose name is the index, and a toggle
 * calls OnSelectCheck. Update re-evaluates every frame whether OK may be pressed. On a click,
 * OnClickOverride copies the index, cast to ServerType, and the input text into the result before
 * the base click handling runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
    public class SelectServerPopup
        : Popup
    {
        new public class Result
            : Popup.Result
        {
            public ServerType
                serverType;
            public string 
                redirectServer;
        }

        [SerializeField]
        InputField
            redirectServer;

        /// <summary>
        /// Mirrors the toggle; while it is true, OK also needs a non-empty redirect address.
        /// </summary>
        bool
            isCheck = false;
        /// <summary>
        /// -1 means no server is chosen yet, and OK stays disabled while it holds.
        /// </summary>
        int
            serverIndex = -1;

        void Update()
        {
            bool isOkEnable = true;
            if ( serverIndex == -1)
            {
                isOkEnable = false;
            }
            else if ( isCheck == true )
            {
                isOkEnable = !string.IsNullOrEmpty( redirectServer.text );
            }

            btnOk.interactable = isOkEnable;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            serverIndex = -1;

            redirectServer.text = string.Empty;
            isCheck = false;

            BtnOkString = "SELECT";
        }

        /// <summary>
        /// Makes retBuffer hold this subclass's Result, so OnClickOverride can cast it.
        /// </summary>
        protected override Popup.Result AllocResultType()
        {
            return new Result();
        }

        protected override bool OnClickOverride( GameObject go )
        {
            var ret
                = ( Result )retBuffer;

            ret.serverType = (ServerType)serverIndex;
            ret.redirectServer = this.redirectServer.text;

            return base.OnClickOverride( go );
        }

        public void OnSelectServer(GameObject go)
        {
            // The button's GameObject name must be an integer string; int.Parse throws otherwise.
            int index = int.Parse(go.name);

            if (serverIndex != index)
            {
                serverIndex = index;
            }
        }

        public void OnSelectCheck(Toggle toggle)
        {
            if (toggle == null)
            {
                return;
            }

            if (isCheck != toggle.isOn)
            {
                isCheck = toggle.isOn;
            }
        }
    }
}
