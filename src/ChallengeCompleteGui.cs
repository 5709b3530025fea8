/*
 * Shows the end-of-challenge screen. create instantiates the ChallengeCompleteGui prefab from
 * Resources, stores the three callbacks and the level info, and binds the buttons to OnContinue,
 * OnRetry and OnForfait. Start then picks one of three layouts, with its title, music and
 * analytics state, from status and from whether levelI equals levelCount. The three handlers share
 * startTime and the closing flag, so at most one callback runs.
 */
using UnityEngine;

public class ChallengeCompleteGui : MonoBehaviour {

    public GameObject levelWinIcon;
    public GameObject challengeCompleteIcon;
    public GameObject levelLabel;
    public UILabel title;
    public GameObject levelWinButtons;
    public GameObject challengeCompleteButtons;
    public GameObject loseButtons;

    public SimpleGameMenuButtonBehaviour challengeCompleteButton;
    public SimpleGameMenuButtonBehaviour lostRetryButton;
    public SimpleGameMenuButtonBehaviour lostExitButton;

    /// <summary>
    /// Destroys the whole instantiated prefab, not just this component.
    /// </summary>
    public void destroy() {
        GameObject.Destroy(gameObject);
    }

    public delegate void OnComplete();

    /// <summary>
    /// Callbacks supplied by create; any may be null, in which case the matching handler only marks
    /// the screen as closing.
    /// </summary>
    OnComplete onForfait;
    OnComplete onRetry;
    OnComplete onContinue;
    /// <summary>
    /// Start treats levelI equal to levelCount as the whole challenge being complete, and any other
    /// value as a single level won.
    /// </summary>
    int levelI;
    int levelCount;
    bool status;

    public static ChallengeCompleteGui create(OnComplete onForfait, OnComplete onContinue, OnComplete onRetry, int levelI, int levelCount, bool status) {
        GameObject preafab = (GameObject)GameObject.Instantiate(Resources.Load("GuiPrefabs/ChallengeCompleteGui"));
        ChallengeCompleteGui ccg = preafab.GetComponent<ChallengeCompleteGui>();

        ccg.onForfait = onForfait;
        ccg.onRetry = onRetry;
        ccg.onContinue = onContinue;
        ccg.status = status;

        ccg.levelI = levelI;
        ccg.levelCount = levelCount;

        // Only this button is checked for null; the two lose-screen buttons must be assigned on
        // the prefab, or create fails on them.
        if(ccg.challengeCompleteButton != null)
            ccg.challengeCompleteButton.setOnClick(delegate (GameObject sender) {
                ccg.OnContinue();
            });


        ccg.lostRetryButton.setOnClick(delegate (GameObject sender) {
            ccg.OnRetry();
        });

        ccg.lostExitButton.setOnClick(delegate (GameObject sender) {
            ccg.OnForfait();
        });

        return ccg;
    }

    float startTime;
    /// <summary>
    /// Clicks within 0.8 s of Start, measured on the interface timer, are dropped, not queued.
    /// </summary>
    float buttonsDisabledTime = 0.8f;
    // Use this for initialization
    void Start() {
        startTime = EvilTimer.interfaceTimer.time;
        string state = "lose";
        // Example: status true with levelI 3 and levelCount 5 shows the level-win icon, buttons
        // and level label; levelI 5 shows the challenge-complete set instead; status false shows
        // only the lose buttons.
        if(status) {
            state = "complete";
            if(levelI != levelCount) {
                EvilAudioManager.Self.PlayMusic("leaderboards", true, true);
                title.text = CatalogManager.Self["CHALLENGE_LEVEL_COMPLETE"];
                levelWinIcon.SetActive(true);
                levelWinButtons.SetActive(true);
                levelLabel.SetActive(true);
            } else {
                EvilAudioManager.Self.PlayMusic("leaderboards", true, true);
                title.text = CatalogManager.Self["CHALLENGE_COMPLETE"];
                challengeCompleteIcon.SetActive(true);
                challengeCompleteButtons.SetActive(true);
            }
        } else {
            EvilAudioManager.Self.PlayMusic("MalvagiusTheme", false, true);
            title.text = CatalogManager.Self["CHALLENGE_GAMEOVER"];
            loseButtons.SetActive(true);
        }
        // Reports "complete" for both win layouts and "lose" otherwise.
        AnalyticsHelper.ChallengeComplete(state);
    }

    public void OnForfait() {
        // The delay check comes first, so an early click leaves closing false and a later click
        // still works.
        if(EvilTimer.interfaceTimer.time - startTime < buttonsDisabledTime)
            return;
        if(closing)
            return;
        // Set before the callback runs, so a repeated or re-entrant click cannot fire a second
        // callback.
        closing = true;
        if(onForfait != null)
            onForfait();
    }

    public void OnContinue() {
        if(EvilTimer.interfaceTimer.time - startTime < buttonsDisabledTime)
            return;
        if(closing)
            return;
        closing = true;
        if(onContinue != null)
            onContinue();

    }

    public void OnRetry() {
        if(EvilTimer.interfaceTimer.time - startTime < buttonsDisabledTime)
            return;
        if(closing)
            return;
        closing = true;
        if(onRetry != null)
            onRetry();
    }

    bool closing = false;
}
