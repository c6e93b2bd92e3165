/*
 * Constant URL templates for entering and leaving sequential login; each takes one format
 * argument.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Quaretra {
	public class UrlDefine {
	  public const string SEQUENTIAL_LOGIN_ENTER = "https://login.example/20181018/enter/{0}";
	  
	  public const string SEQUENTIAL_LOGIN_LEAVE = "https://login.example/20181018/leave/{0}";
		
	}
  
}
