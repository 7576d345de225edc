/*
 * Inspector-filled set of colors, a texture and prefabs describing one visual theme, with no logic
 * of its own. ThemeManager copies these values onto shared materials, the light and the cloud
 * spawner. The Spec and Emmission colors feed the _SpecColor and _EmissionColor shader properties.
 */
using UnityEngine;

public class Theme : MonoBehaviour {

    public Texture2D backgroundTexture;
    public Color32 tileAColor;
    public Color32 tileBColor;
    public Color32 tileASafeColor;
    public Color32 tileBSafeColor;
    public Color32 tilePathColor;
    public Color32 cameraTint;
    public Color32 flagBasePlatform;
    public Color32 tileEnterEffect;
    public GameObject[] specialSpawnItems;
    public GameObject[] cloudItems;
    public GameObject paralaxObjects;
    public Transform paralaxObjectPositions;
    [Space(10)]
    public Color32 cloudColor;
    public Color32 cloudSpec;
    public Color32 cloudEmmission;
    [Space(10)]
    public Color32 platformColor;
    public Color32 platformSpec;
    public Color32 platformEmmission;
    [Space(10)]
    public Color32 backgroundTintColor;
}
