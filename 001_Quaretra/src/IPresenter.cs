
/*
 * Base presenter lifecycle: Open stores the parameter, a result object from the overridable
 * AllocResultType and the callback, and then calls OnOpen. Close fills the result's flag and popup
 * and passes the result to the callback once.
 */
namespace Quaretra {
	/* 뷰 연결 */
	public abstract class IPresenter {
		public delegate void CompleteCallback(Result result);

		public class Param {
		}

		public class Result {
			public bool isOk;
			public Popup popup;
		}

		/* usecases */
		protected Param paramBuffer = null;

		protected Popup openPopup = null;

		/* result */
		protected Result resultBuffer = null;
		protected CompleteCallback completeCallback = null;

		protected IPresenter() {
		}

		public void Open(Param param = null, CompleteCallback callback = null) {
			// 열린 팝업
			openPopup = new Popup();

			paramBuffer = param;
			resultBuffer = AllocResultType();
			completeCallback = callback;

			OnOpen();
		}

		public void Close(bool isOk = true) {
			if(null != resultBuffer) {
				resultBuffer.isOk = isOk;
				if(null != openPopup) {
					resultBuffer.popup = openPopup;
				}
			}

			if(null != completeCallback) {
				completeCallback(resultBuffer);
				// Clearing the callback means a second Close reports nothing.
				completeCallback = null;
			}
		}

		protected virtual Result AllocResultType() {
			return new Result();
		}

		protected virtual void OnOpen() {
		}
	}
}
