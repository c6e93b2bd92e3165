/*
 * Plain data holder for a MyStore list and a reset count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quaretra.Network.Model.Entity
{
    public class MyStoreInfo
	{
		public List<MyStore> storeList;
		public int resetCount;
	}
}
