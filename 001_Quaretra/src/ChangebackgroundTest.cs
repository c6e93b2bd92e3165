/*
 * Starts the attached background view when the scene starts, using the textures and interval set
 * in the Inspector.
 */
using Quaretra;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangebackgroundTest : MonoBehaviour
{
    [SerializeField]
     ChangeBackgroundView view = null;

    [SerializeField]
    private List<Texture2D> textures = null;

    [SerializeField]
    int refreshTime;

    void Start()
    {
        view.Play(textures, refreshTime);
    }
    
}
