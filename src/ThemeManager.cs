/*
 * In Awake, picks one Theme at random and writes its values into the assigned materials, the light
 * and the CloudSpawn. These Material references are assets shared by every renderer that uses
 * them, so every object using them takes on the chosen colors at once.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour {

    public Theme[] themes;
    private Theme currentTheme;
    [Header("Materials")]
    public Material backgroundMaterial;
    public Material tileAMaterial;
    public Material tileBMaterial;
    public Material tileASafeMaterial;
    public Material tileBSafeMaterial;
    public Material cloudMaterial;
    public Material tileStraightMaterial;
    public Material flagBaseColor;
    public Material tileBentMaterial;
    public Material pathEnterEffect;
    public Material backgroundObjectsMaterial;
    public Material floatingPlatformMaterial;

    [Space(10)]
    [Header("Objects")]
    public Light light;
    public CloudSpawn cloudSpawn;

    void Awake () {
        // The int overload of Random.Range excludes its upper bound, so three themes give index 0,
        // 1 or 2. An empty array gives 0, and indexing it throws.
        currentTheme = themes[Random.Range(0, themes.Length)];

        tileASafeMaterial.color = currentTheme.tileASafeColor;
        tileBSafeMaterial.color = currentTheme.tileBSafeColor;
        light.color = currentTheme.cameraTint;
        tileAMaterial.color = currentTheme.tileAColor;
        tileBMaterial.color = currentTheme.tileBColor;
        backgroundMaterial.mainTexture = currentTheme.backgroundTexture;
        tileStraightMaterial.color = currentTheme.tilePathColor;
        // Straight and bent path tiles share one theme color.
        tileBentMaterial.color = currentTheme.tilePathColor;
        cloudSpawn.clouds = currentTheme.cloudItems;
        cloudSpawn.specialSpawnItems = currentTheme.specialSpawnItems;
        flagBaseColor.color = currentTheme.flagBasePlatform;
        pathEnterEffect.color = currentTheme.tileEnterEffect;

        cloudMaterial.color = currentTheme.cloudColor;
        // Sets the shader properties by name; a shader without these properties does not use the
        // values.
        cloudMaterial.SetColor("_SpecColor",currentTheme.cloudSpec);
        cloudMaterial.SetColor("_EmissionColor",currentTheme.cloudEmmission);

        floatingPlatformMaterial.color = currentTheme.platformColor;
        floatingPlatformMaterial.SetColor("_SpecColor", currentTheme.platformSpec);
        floatingPlatformMaterial.SetColor("_EmissionColor", currentTheme.platformEmmission);

        backgroundObjectsMaterial.color = currentTheme.backgroundTintColor;
	}
}
