/*
 * Drives the title menu, which exists as parallel landscape and portrait copies of the main page
 * and of a shared credits/terms page. Start shows the copy that matches OrientationManager, copies
 * the terms asset into both text fields, and wires each pair of buttons to the same handler so
 * both copies behave alike. curCanvas and curPage record which object is visible and which page it
 * shows. Every navigation method hides curCanvas, swaps it and records the page, and
 * OnOrientationChange reads curPage to rebuild the same page in the other layout. The warning
 * panel appears only on the first visit in a run, tracked through Initialization.setup.
 */
using NewScript;
using Syvalia.AudioManager;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Bootstrap : MonoBehaviour
{
    [Header("OTHER REFERENCES")]
    [SerializeField] private TextAsset termsText;

    #region Landscape
    [Header("REFERENCES - MAIN LANDSCAPE")]
    [SerializeField] private GameObject landscapeMain;
    [SerializeField] private Button lPlay;
    [SerializeField] private Button lCredits;
    [SerializeField] private Button lTerms;
    [SerializeField] private Button lFacebook;
    [SerializeField] private Button lYoutube;
    [SerializeField] private Button lWebsite;
    [SerializeField] private GameObject lWarningPanel;
    [SerializeField] private Button lWarningButton;

    [Header("REFERENCES - MAIN PORTRIAT")]
    [SerializeField] private GameObject portraitMain;
    [SerializeField] private Button pPlay;
    [SerializeField] private Button pCredits;
    [SerializeField] private Button pTerms;
    [SerializeField] private Button pFacebook;
    [SerializeField] private Button pYoutube;
    [SerializeField] private Button pWebsite;
    [SerializeField] private GameObject pWarningPanel;
    [SerializeField] private Button pWarningButton;

    [Header("REFERENCES - OTHERS LANDSCAPE")]
    [SerializeField] private GameObject landscapeOthers;
    [SerializeField] private Button lBack;
    [SerializeField] private GameObject lCreditsPanel;
    [SerializeField] private GameObject lTermsPanel;
    [SerializeField] private TextMeshProUGUI lTermsText;

    [Header("REFERENCES - OTHERS PORTRIAT")]
    [SerializeField] private GameObject portriatOthers;
    [SerializeField] private Button pBack;
    [SerializeField] private GameObject pCreditsPanel;
    [SerializeField] private GameObject pTermsPanel;
    [SerializeField] private TextMeshProUGUI pTermsText;

    [Header("REFERENCE - PARENTAL GATE")]
    [SerializeField] private ParentalGate parentalGate;
    #endregion

    /// <summary>
    /// The page on screen, kept so an orientation change can reopen that page in the other layout.
    /// </summary>
    private BootstrapPages curPage;
    /// <summary>
    /// The one object active among the four canvases; navigation deactivates it before replacing
    /// it, otherwise two layouts would be visible at once.
    /// </summary>
    private GameObject curCanvas;

    public enum BootstrapPages { MAIN = 0, CREDITS, TERMS };

    /// <summary>
    /// Stays true until a warning button is pressed, or from Start when the warning was already
    /// seen this run; while true, orientation changes move the panel to the new layout.
    /// </summary>
    bool _warningShow = true;
    bool WarningShow
    {
        get { return _warningShow; }
        set { _warningShow = value; }
    }

    private void Start()
    {
        AudioManager.Play(AudioClip_Enum.PAULABGM);

        // Only one main canvas is deactivated here; the other is activated through curCanvas
        // below.
        if (OrientationManager.Instance.isLandscape)
        {
            portraitMain.SetActive(false);
            curCanvas = landscapeMain;
        }
        else
        {
            landscapeMain.SetActive(false);
            curCanvas = portraitMain;
        }

        // Init
        curCanvas.SetActive(true);
        curPage = BootstrapPages.MAIN;
        // Both terms fields are filled up front, so switching orientation on the terms page needs
        // no further copying.
        pTermsText.text = termsText.text;
        lTermsText.text = termsText.text;

        lPlay.onClick.AddListener(PlayAction);
        pPlay.onClick.AddListener(PlayAction);

        lCredits.onClick.AddListener(() => {
            CreditsAction();
            AudioManager.Play(AudioClip_Enum.GAMECLICK);
        });

        pCredits.onClick.AddListener(() => {
            CreditsAction();
            AudioManager.Play(AudioClip_Enum.GAMECLICK);
        });

        lTerms.onClick.AddListener(() => {
            TermsAction();
            AudioManager.Play(AudioClip_Enum.GAMECLICK);
        });

        pTerms.onClick.AddListener(() => {
            TermsAction();
            AudioManager.Play(AudioClip_Enum.GAMECLICK);
        });

        lFacebook.onClick.AddListener(FacebookAction);
        pFacebook.onClick.AddListener(FacebookAction);

        lYoutube.onClick.AddListener(YoutubeAction);
        pYoutube.onClick.AddListener(YoutubeAction);

        lWebsite.onClick.AddListener(WebsiteAction);
        pWebsite.onClick.AddListener(WebsiteAction);

        pBack.onClick.AddListener(BackToMain);
        lBack.onClick.AddListener(BackToMain);

        // Dismissing either copy clears WarningShow, so later orientation changes stop bringing
        // the panel back.
        lWarningButton.onClick.AddListener(() => {
            lWarningPanel.SetActive(false);
            WarningShow = false;
        });

        pWarningButton.onClick.AddListener(() => {
            pWarningPanel.SetActive(false);
            WarningShow = false;
        });

        // SUBSCRIBE TO ORIENTATION CHANGES
        OrientationManager.Instance.OnOrientationChange += OnOrientationChange;

        // NOTIFY ORIENTATION
        if (!Initialization.Instance.setup)
        {
            // Checking which main canvas is active reuses the orientation choice made at the top
            // of Start.
            if (landscapeMain.activeSelf)
                lWarningPanel.SetActive(true);
            else
                pWarningPanel.SetActive(true);

            // The flag lives on the persistent Initialization object, so the warning does not
            // reappear when this scene is loaded again later in the same run.
            Initialization.Instance.setup = true;
        }
        else
            WarningShow = false;
    }

    /// <summary>
    /// Unsubscribing stops OrientationManager's event from calling into this destroyed component,
    /// for instance after PlayAction loads another scene.
    /// </summary>
    private void OnDestroy()
    {
        OrientationManager.Instance.OnOrientationChange -= OnOrientationChange;
    }

    /// <summary>
    /// For the main page the canvas is swapped here directly. For terms and credits the action
    /// methods are run again, and they choose their canvas from
    /// OrientationManager.Instance.isLandscape rather than from the isLandscape argument. The
    /// warning panel moves to the new layout only while WarningShow is true.
    /// </summary>
    private void OnOrientationChange(bool isLandscape)
    {
        if (isLandscape)
        {
            switch (curPage)
            {
                case BootstrapPages.MAIN:
                    curCanvas.SetActive(false);
                    curCanvas = landscapeMain;
                    curCanvas.SetActive(true);
                    break;

                case BootstrapPages.TERMS:
                    TermsAction();
                    break;

                case BootstrapPages.CREDITS:
                    CreditsAction();
                    break;
            }

            if (WarningShow)
            {
                lWarningPanel.SetActive(true);
                pWarningPanel.SetActive(false);
            }
        }
        else
        {
            switch (curPage)
            {
                case BootstrapPages.MAIN:
                    curCanvas.SetActive(false);
                    curCanvas = portraitMain;
                    curCanvas.SetActive(true);
                    break;

                case BootstrapPages.TERMS:
                    TermsAction();
                    break;

                case BootstrapPages.CREDITS:
                    CreditsAction();
                    break;
            }

            if (WarningShow)
            {
                pWarningPanel.SetActive(true);
                lWarningPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays the click sound, then loads the "Back" scene, which replaces this menu.
    /// </summary>
    private void PlayAction()
    {
        AudioManager.Play(AudioClip_Enum.GAMECLICK);
        SceneManager.LoadScene("Back");
    }

    /// <summary>
    /// Shows credits on the current orientation's shared others canvas and turns off the terms
    /// panel there. Example: from the main page in portrait, portraitMain is hidden, and
    /// portriatOthers is shown with pCreditsPanel on and pTermsPanel off.
    /// </summary>
    private void CreditsAction()
    {
        curCanvas.SetActive(false);

        if (OrientationManager.Instance.isLandscape)
        {
            curCanvas = landscapeOthers;
            lCreditsPanel.SetActive(true);
            lTermsPanel.SetActive(false);
        }
        else
        {
            curCanvas = portriatOthers;
            pCreditsPanel.SetActive(true);
            pTermsPanel.SetActive(false);
        }

        curCanvas.SetActive(true);
        curPage = BootstrapPages.CREDITS;
    }

    /// <summary>
    /// Same steps as CreditsAction with the two panels swapped; it records TERMS as the current
    /// page.
    /// </summary>
    private void TermsAction()
    {
        curCanvas.SetActive(false);

        if (OrientationManager.Instance.isLandscape)
        {
            curCanvas = landscapeOthers;
            lCreditsPanel.SetActive(false);
            lTermsPanel.SetActive(true);
        }
        else
        {
            curCanvas = portriatOthers;
            pCreditsPanel.SetActive(false);
            pTermsPanel.SetActive(true);
        }

        curCanvas.SetActive(true);
        curPage = BootstrapPages.TERMS;
    }

    /// <summary>
    /// This handler and the two after it play the click sound and pass the page opening to the
    /// parental gate as a callback, with null as the second argument.
    /// </summary>
    private void FacebookAction()
    {
        AudioManager.Play(AudioClip_Enum.GAMECLICK);
        parentalGate.InitParentalGate(
            () => { Application.OpenURL("https://www.facebook.com/sampleapp"); }
            , null);
    }

    private void YoutubeAction()
    {
        AudioManager.Play(AudioClip_Enum.GAMECLICK);
        parentalGate.InitParentalGate(
            () => { Application.OpenURL("https://www.youtube.com/channel/SAMPLE_CHANNEL_ID"); }
            , null);
    }

    private void WebsiteAction()
    {
        AudioManager.Play(AudioClip_Enum.GAMECLICK);
        parentalGate.InitParentalGate(
            () => { Application.OpenURL("http://www.sampleapp.example"); }
            , null);
    }

    /// <summary>
    /// Returns from credits or terms to the main canvas of the current orientation.
    /// </summary>
    private void BackToMain()
    {
        AudioManager.Play(AudioClip_Enum.GAMECLICK);
        curCanvas.SetActive(false);
        curCanvas = (OrientationManager.Instance.isLandscape) ? landscapeMain : portraitMain;
        curCanvas.SetActive(true);
        curPage = BootstrapPages.MAIN;
    }
}
