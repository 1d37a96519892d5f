/*
 * On Awake, switches the assigned font's texture to point filtering so its glyphs render with hard
 * pixel edges.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class FontFix : MonoBehaviour
{
    public Font font;
    void Awake()
    {
 		font.material.mainTexture.filterMode = FilterMode.Point;   
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
