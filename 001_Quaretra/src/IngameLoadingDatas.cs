/*
 * Gathers what is loaded for play: sprite lists, the background texture, music, sound effects,
 * sequencer data, notes, score, fever table and auto-sync objects. It also releases all of them
 * again through Clear. The two MonoBehaviour holders call DontDestroyOnLoad in Awake, so their
 * game objects outlive scene loads until Clear destroys them. IsSucceed treats a load as usable
 * only when the fever table is present. IngameLoadingGemData builds gem items from a JSON array
 * and offers a reset of their active flags and a lookup by slot.
 */
using Ext.Collection.AntiGC;
using Ext.Unity3D;
using Mina;
using UnityEngine;
using static Quaretra.IngameView;

namespace Quaretra {

    /// <summary>
    /// Holds a reference to an IngameAutoSync on an object that survives scene loads. It is removed
    /// only by an explicit destroy, as Clear does.
    /// </summary>
    public class IngameLoadingAsyncAutoSyncObj : MonoBehaviour {
        public IngameAutoSync Obj;

        void Awake() {
            DontDestroyOnLoad( this );
        }
    }

    
    /// <summary>
    /// Carries seven atlases on an object that persists across scene loads until Clear destroys its
    /// game object.
    /// </summary>
    public class IngameLoadingAsyncResources : MonoBehaviour {
        public UIAtlas IngameAtlas1;
        public UIAtlas IngameAtlas2;
        public UIAtlas IngameAtlas3;
        public UIAtlas IngameAtlas4;
        public UIAtlas IngameAtlas5;
        public UIAtlas IngameAtlas6;
        public UIAtlas IngameAtlas7;

        void Awake() {
            DontDestroyOnLoad( this );
        }
    }

    public class IngameLoadingDatas {
        public float                            LoadedSpeed = 1f;
        /// <summary>
        /// These lists are preallocated with capacity 64 and are only emptied by Clear, never
        /// replaced, so the same instances are reused across loads.
        /// </summary>
        public FastArray<UIAtlas.Sprite>        LoadedArtistAtlasSprites = new FastArray<UIAtlas.Sprite>( 64 );
        public FastArray<IngameCard>            LoadedCardList = new FastArray<IngameCard>( 64 );
        public FastValueArray<int>              LoadedCardRandomList = new FastValueArray<int>( 64 );
        public FastArray<UIAtlas.Sprite>        LoadedCardAtlasSprites = new FastArray<UIAtlas.Sprite>( 64 );
        public FastArray<UIAtlas.Sprite>        LoadedTierAtlasSprites = new FastArray<UIAtlas.Sprite>( 64 );
        public FastArray<UIAtlas.Sprite>        LoadedSignAtlasSprites = new FastArray<UIAtlas.Sprite>( 64 );
        public FastArray<UIAtlas.Sprite>        LoadedPrismAtlasSprites = new FastArray<UIAtlas.Sprite>( 64 );

        public float                            NoteScale = 1f;

        public Texture2D                        LoadedBG;
        public MiniAudio                        LoadedAudio;
        public IngameLoadingGemData             LoadedGemData;
        public IngameLoadingAsyncResources      LoadedIngameResources;
        public FastArray<MiniAudio>             LoadedIngameSfxs;
        public SEQ.SeqContext                   LoadedContext;
        public SEQ.SeqSequencer                 LoadedSequencer;
        public FastArray<Note>                  LoadedNotes;
        public CachedList<Note>                 LoadedBottomNotes;
        public CachedList<LongNoteInfo>         LoadedLongNotes;
        public FastArray<Note>                  LoadedSingleNotes;
        public int LoadedPlayNoteCount;
        public SEQ.SEQInfo                      LoadedSequenceInfo;
        public SEQ.SEQTempo                     LoadedTempo;
        public ScoreData                        LoadedScore;
        public FeverTableData                   LoadedFeverTable;
        public IngameLoadingAsyncAutoSyncObj    LoadedIngameAutoSyncObj;
        public IngameAutoSync                   LoadedIngameAutoSync;
        /// <summary>
        /// Clear restores these two fields to -1, as it restores LoadedSpeed to 1 and
        /// LoadedPlayNoteCount to 0.
        /// </summary>
        public int LoadedMissionValue = -1;
        public int LoadedRaveBonus = -1;

        /// <summary>
        /// Only a null argument or a missing fever table fails the check. Other fields are not
        /// examined, so a null LoadedAudio still counts as success.
        /// </summary>
        public static bool IsSucceed( IngameLoadingDatas datas ) {
            if ( null == datas ) return false;
            if ( null == datas.LoadedFeverTable ) return false;
            return true;
        }

        public void Clear() {
            // Unity objects are tested with their implicit bool, which is also false for an
            // already destroyed object. That keeps a second Clear from destroying anything twice.
            if ( LoadedBG ) {
                MonoBehaviour.Destroy( LoadedBG );
                LoadedBG = null;
            }
            if ( null != LoadedAudio ) {
                LoadedAudio.Close();
                LoadedAudio = null;
            }
            LoadedArtistAtlasSprites.Clear();
            LoadedCardList.Clear();
            LoadedCardRandomList.Clear();

            LoadedCardAtlasSprites.Clear();
            LoadedTierAtlasSprites.Clear();
            LoadedSignAtlasSprites.Clear();
            LoadedPrismAtlasSprites.Clear();
            // The gem data is only dropped, not cleared, and the static
            // IngameLoadingGemData.Instance is left untouched.
            LoadedGemData = null;
            if ( LoadedIngameResources ) {
                LoadedIngameResources.gameObject.Destroy();
                LoadedIngameResources = null;
            }
            if ( null != LoadedIngameSfxs ) {
                // Each sound effect is closed before the list is emptied and dropped, and null
                // entries are skipped.
                for ( int i = 0; i < LoadedIngameSfxs.Count; ++i ) {
                    var ii = LoadedIngameSfxs[ i ];
                    if ( null == ii )
                        continue;
                    ii.Close();
                }
                LoadedIngameSfxs.Clear();
                LoadedIngameSfxs = null;
            }
            if ( null != LoadedSequencer ) {
                LoadedSequencer.Close();
                LoadedSequencer = null;
            }
            if ( null != LoadedContext ) {
                LoadedContext.Close();
                LoadedContext = null;
            }

            LoadedNotes = null;
            LoadedBottomNotes = null;
            LoadedLongNotes = null;
            LoadedSingleNotes = null;
            LoadedPlayNoteCount = 0;

            // NoteScale is not reset here, so it keeps its last value across Clear calls.
            LoadedSpeed = 1f;
            LoadedScore = null;
            LoadedFeverTable = null;
            if ( LoadedIngameAutoSyncObj ) {
                LoadedIngameAutoSyncObj.gameObject.Destroy();
                LoadedIngameAutoSyncObj = null;
            }
            if ( LoadedIngameAutoSync ) {
                LoadedIngameAutoSync.gameObject.Destroy();
                LoadedIngameAutoSync = null;
            }
            LoadedMissionValue = -1;
            LoadedRaveBonus = -1;
        }

    }


    public class IngameLoadingGemData {
        public static IngameLoadingGemData Instance;

        public class Item {
            public short code;
            public int slot;
            public string icon;
            public int iconEffectType;
            public string[] resource;
            public int[] animation;

            public bool isActive;
        }

        public Item[] Items;

        /// <summary>
        /// Expects a JSON array of items. The input "null" yields a null Items, which Clear and
        /// Find both tolerate, while malformed JSON makes the deserializer throw.
        /// </summary>
        public static IngameLoadingGemData Parse(string jsonString) {
            var ret = new IngameLoadingGemData();
            ret.Items = Newtonsoft.Json.JsonConvert.DeserializeObject<Item[]>(jsonString);
            return ret;
        }

        /// <summary>
        /// Only the isActive flags are reset, and the items themselves stay loaded.
        /// </summary>
        public void Clear() {
            if ( null == Items )
                return;
            for ( int i = 0; i < Items.Length; ++i ) {
                Items[ i ].isActive = false;
            }
        }

        /// <summary>
        /// A linear scan returns the first item with a matching slot, or null when none matches or
        /// Items is null. With slots [3, 5, 3], Find(3) returns the item at index 0.
        /// </summary>
        public Item Find(int slot) {
            if ( null == Items )
                return null;
            for ( int i = 0; i < Items.Length; ++i ) {
                if ( slot == Items[ i ].slot ) {
                    return Items[ i ];
                }
            }
            return null;
        }
    }

}
