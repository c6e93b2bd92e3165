/*
 * Rescales each background object, in edit mode as well, on Awake and whenever OnScreenChanged is
 * called. The GameOver type uses the extended form of ScreenHelper.BaseSize. The other type scales
 * both x and y to the current screen width.
 */
using UnityEngine;
using Ext.Unity3D;

[ExecuteInEditMode]
public class IngameBackground : Quaretra.EditorResolutionChecker
{
	[SerializeField] GameObject[] background;
	[SerializeField] ScreenType screentype;

	//비율에 따라서 홈씬 BG 크기 재조정
    private void Awake() 
    {
		Inspection();
	}

    private void Inspection() 
	{
		if(background == null)
			return;

		for (int i = 0; i < background.Length; i++) 
		{
			if (screentype == ScreenType.GameOver) 
			{
				Vector2 extendSize = Vector2.zero;
				ScreenHelper.ConvertExtendSize(ScreenHelper.BaseSize, ref extendSize);
				background[i].transform.localScale = extendSize;
			}
			else 
			{
				Vector2 currentSize = ScreenHelper.GetCurrentScreenSize();
                background[i].transform.localScale = new Vector3(currentSize.x, currentSize.x, 1);
			}
		}
    }

    public override void OnScreenChanged()
    {
        Inspection();
    }

    enum ScreenType
	{
		Background, GameOver
	}
}
