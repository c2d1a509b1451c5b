/*
 * Plays splash images before the game starts. It loads every .png from a Splash folder under the
 * data path, plays those first, then the textures assigned in the inspector, each fading in,
 * holding and fading out on a renderer. When all have played the object destroys itself. A click
 * or Escape skips the rest, but only after the first splash has finished and loading has
 * completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashScreenScript : InfrastructureComponentMonoBehaviour 
{
    [SerializeField]
    private List<UnityEngine.Texture2D> m_ownSplashTextures = new List<Texture2D>();
    [SerializeField]
    private float[] m_delay;
    [SerializeField]
    private bool m_timeUpdate = true;
    [SerializeField]
    private List<Renderer> m_screenObject = new List<Renderer>();

    private List<UnityEngine.Texture2D> m_thirdPartySplashTextures = new List<Texture2D>();
    public float timeToFadeIn = 0;
    public float timeToFadeOut = 0;
    public float timeToShow = 0;

    private int index = 0;
    private float currentBlendValue = 0f;

    private bool m_FENRAROLogoPlayed = false;

    // Find all validate files in the Splash folder
    private string[] fileEntries;

    public override void OnAwake()
    {
        //Assign to RuntimeController
        if (RootStart.Instance != null)
        {
            // Parents the splash under RootStart when one exists.
            this.transform.parent = RootStart.Instance.transform;
        }

        // LoadingCompleted is static, so OnDestroy must unsubscribe to stop the event reaching a
        // destroyed object.
        RootStart.LoadingCompleted += new System.Action<GameStateEnum>(RootStart_LoadingCompleted);
        StartCoroutine(LoadAllSplashsAndPlay());
    }

    void OnDestroy()
    {
        RootStart.LoadingCompleted -= RootStart_LoadingCompleted;
    }

    private bool m_loadingFinished;

    void RootStart_LoadingCompleted(GameStateEnum newGameState)
    {
        m_loadingFinished = true;
    }

    IEnumerator LoadAllSplashsAndPlay()
    {
        //Add extern Splash
        try
        {
            // GetFiles throws when the folder is missing. The exception is swallowed and
            // fileEntries stays null, so only the inspector splashes play.
            fileEntries = System.IO.Directory.GetFiles(Application.dataPath + "/Splash");
        }
        catch (System.Exception)
        {
        }

        if (fileEntries != null)
        {
            foreach (string file in fileEntries)
            {
                // Substring tests skip Unity .meta files and keep names containing .png.
                if (!file.Contains(".meta") && file.Contains(".png"))
                {
                    WWW www = new WWW("file://" + file);
                    // Waits until the file has loaded before reading its texture.
                    yield return www;
                    m_thirdPartySplashTextures.Add(www.texture);
                }
            }
        }

        // Third-party splashes play first, then the own ones, and each one finishes before the
        // next starts.
        yield return StartCoroutine(PlayThirdPartySplahs());
        yield return StartCoroutine(PlayOwnSplashs());
        Destroy(gameObject);
    }

    IEnumerator PlayThirdPartySplahs()
    {
        foreach (Texture2D splashTexture in m_thirdPartySplashTextures)
        {
            yield return StartCoroutine(PlaySplashs(splashTexture, m_thirdPartySplashTextures));
        }
    }

    IEnumerator PlayOwnSplashs()
    {
        foreach (Texture2D splashTexture in m_ownSplashTextures)
        {
            yield return StartCoroutine(PlaySplashs(splashTexture, m_ownSplashTextures));
        }
    }

    IEnumerator PlaySplashs(Texture2D texture, List<Texture2D> textureList)
    {
        // Renderers are used in turn by index. With 3 textures and 2 renderers, textures 0, 1 and
        // 2 use renderers 0, 1 and 0. An empty renderer list makes the modulo throw
        // DivideByZeroException.
        var currentRenderer = m_screenObject[textureList.IndexOf(texture) % m_screenObject.Count];
        currentRenderer.material.mainTexture = texture;
        iTween.FadeTo(currentRenderer.gameObject, iTween.Hash("alpha", 1, "time", timeToFadeIn));
        yield return new WaitForSeconds(timeToFadeIn);
        yield return new WaitForSeconds(timeToShow);
        iTween.FadeTo(currentRenderer.gameObject, iTween.Hash("alpha", 0, "time", timeToFadeOut));
        // Only half the fade-out is awaited, so the next splash begins while this one is still
        // fading.
        yield return new WaitForSeconds(timeToFadeOut / 2);
        // Set after the first splash completes, which lets Update allow skipping.
        m_FENRAROLogoPlayed = true;
    }

    public void Enter()
    {

    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
        {
            // Skipping destroys the object and its coroutines, but only once a splash has played
            // and loading has completed.
            if (m_FENRAROLogoPlayed && m_loadingFinished)
            {
                Destroy(this.gameObject);
            }
        }
    }
}

/// <summary>
/// SoundManager subclass whose Start and PlayBattleSound do nothing.
/// </summary>
internal class WW_SoundManager : SoundManager
{
    void Start()
    {

    }

    public void PlayBattleSound()
    {

    }
}
