/*
 * Filters text down to characters allowed by code-point ranges loaded from storage. Open copies
 * every InputCharRangeData entry into Map, keyed by code, with its hex bounds parsed to integers.
 * IsVaild tests one character against every range, and Filtering keeps only the characters that
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretra.Network.Model.Asset;
using Quaretra.Network.Storage;

namespace Quaretra{

public static class InputControl{
    public class Data{
        private InputCharRangeData model;
        
        public Data(InputCharRangeData model){
            this.model = model;

            // The bounds are hex strings; for example, "0041" gives 65 and "005A" gives 90. A
            // non-hex string throws here, during Open.
            Min = Convert.ToInt32(this.model.min, 16);
            Max = Convert.ToInt32(this.model.max, 16);
        }

        public short Code{
            get{
                return model.code;
            }
        }
        public int Min{ get; private set; }
        public int Max{ get; private set; }
    }

    public static bool IsOpened{ get; private set; }
    public static Dictionary<short, Data> Map{ get; private set; }

	public static void Open(){
		Close();
		IsOpened = true;

		// If the storage is not opened, Map stays empty, and Filtering then removes every
		// character. Map.Add throws on a duplicate code.
		Map = new Dictionary<short, Data>(Storage<short, InputCharRangeData>.Count);
		if(Storage<short, InputCharRangeData>.IsOpened){
			var node = Storage<short, InputCharRangeData>.First;
			while(node != null){
				var item = node.Value;
				node = node.Next;
	
				var data = new Data(item.Value);
				Map.Add(item.Key, data);
			}
		}
	}
	public static void Close(){
		if(IsOpened){
			IsOpened = false;
			Map = null;
		}
	}

	public static string Filtering(string text){
		if(string.IsNullOrEmpty(text)){ return text; }

		var sb = new StringBuilder();
		// Each UTF-16 char is checked on its own, so the two halves of a surrogate pair are tested
		// separately.
		for(int i=0 ; i<text.Length ; i++){
			var isVaild = IsVaild(text[i]);
			if(isVaild){
				sb.Append(text[i]);
			}
		}
		return sb.ToString();
	}

	public static bool IsVaild(int charNum){
		// Before Open, or after Close, every character passes.
		if(Map == null){ return true; }

		var iden = Map.GetEnumerator();
		while(iden.MoveNext()){ try{
			var data = iden.Current.Value;
			// Ranges are inclusive and one match is enough. With the range 65..90, 'A' (65) and
			// 'Z' (90) both pass.
			if(data.Min <= charNum && charNum <= data.Max){
				return true;
			}
		}catch(Exception){} }
		return false;
	}
}


} // Quaretra namespace
