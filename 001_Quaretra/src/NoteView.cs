/*
 * Scrolls a strip of note objects across the screen while the Bluetooth setting is active. It
 * plays a sync sound whenever a collider tagged "Note" enters this object's trigger. Start lays
 * out the notes once, and Update moves their container along a fixed looping path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Mina.Wrapper;
using Ext.Unity3D;

using Quaretra;

public class NoteView : View
{
    private static readonly float FX_VOLUME = 0.7f;
    private static readonly float NOTE_START_TRANSFORM_X = -27f;
    private static readonly float NOTE_PADDING = 194f;
    private static readonly float MOVE_SPEED = 0.065f;

    private static readonly int INIT_NOTE_COUNT = 15;
    private static readonly float START_STAY_UPDATE = 1f;
    private static readonly float LOOP_LIMIT_MOVE = 13.29f;
    private static readonly float LOOP_START_MOVE = 3.34f;


    [SerializeField]
    private GameObject note;
    [SerializeField]
    private GameObject contents;

    private float move;
    private float percent;

    Vector3 startTransform = Vector3.zero;
    Vector3 endTransform = Vector3.left * 3000f;

    void Start()
    {
        Init(INIT_NOTE_COUNT);
    }
    
    void Update()
    {
        if (SoundControl.IsBluetoothSetting)
        {
            // After one second of waiting, progress is (move - 1) * 0.065, and Lerp clamps it to
            // 0..1. When move reaches 13.29 it jumps back to 3.34, so the strip loops between x =
            // -456.3 (0.1521) and about -2396.6 (0.79885) without replaying the start delay.
            move += Time.smoothDeltaTime;

            if (move < START_STAY_UPDATE)
            {
                return;
            }

            percent = (move - START_STAY_UPDATE) * MOVE_SPEED;
            contents.transform.localPosition = Vector3.Lerp(startTransform, endTransform, percent);
            
            if(move >= LOOP_LIMIT_MOVE)
            {
                move = LOOP_START_MOVE;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Note") == true)
        {
            SoundFx.Play(AssetPathControl.SOUND_BLUETOOTH_SYNC, FX_VOLUME, 0);
        }
        else
        {
            return;
        }
    }

    private void Init(int index)
    {
        for (int i = 0; i < index; i++)
        {
            GameObject temp = Instantiate(note, contents.transform);
            // Notes sit 194 apart starting at -27, so the 15 notes span x = -27 to 2689.
            temp.transform.localPosition = new Vector3(NOTE_START_TRANSFORM_X + (NOTE_PADDING * i), 0, 0);
        }

        // Vector3.left is (-1,0,0), so subtracting it moves this view right by 9 units per whole
        // 0.05 s of BluetoothDelayTime. For example, 0.25 gives 25 / 5 = 5 steps, or x + 45.
        transform.localPosition -= (Vector3.left * 9 * ((int)(GameControl.BluetoothDelayTime * 100) / 5));
    }
}
