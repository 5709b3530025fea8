/*
 * Plays a scrolling credits sequence. RollCredits resets the state and builds the text pages.
 * Update counts down a per-page timer, and nextLine steps a small state machine from the title,
 * through the team pages and a backers heading, to the backer pages. Holding any button fills a
 * skip gauge. Once the gauge is full it pulses, and releasing a button calls stopCredits, which
 * hides the object and runs the closing delegate. The static rolling flag gates Update and makes
 * stopCredits act once per roll.
 */
using UnityEngine;
using System;

/// <summary>
/// scrolls the team credits and the backers list, optionally skippable by holding a button.
/// </summary>
public class CreditsScroller : MonoBehaviour {

	/// <summary>
	/// One backer per line; RollCredits regroups these lines into pages of up to six.
	/// </summary>
	public TextAsset backersList;
	public Colorful.Pixelate pixelateEffect;
	
	public UILabel bigLabel;				// label of the big label
	public UILabel normalLabel;				// label of the normal label
	
	public GameObject greenBg;
	public GameObject bgScroller;
	
	private string[] teamLabels;			// contains the team labels
	private string[] backerLabels;			// contains the labels
	
	public UITexture skipTexture;			//texture of the skipping button
	/// <summary>
	/// skipCharge must go above this value before a button release can skip; it matches a fully
	/// filled gauge.
	/// </summary>
	private float maximumSkipCharge = 1f;
    public float skipFillSpeed = 1f;
    public float skipColorSpeed = 0.5f;
	
	private float skipCharge = 0f;			//currentskip charge
    /// <summary>
    /// Starts at 1.5π because sin(1.5π) = -1, which maps to a Lerp factor of 0, so the pulse begins
    /// at baseSkipColor.
    /// </summary>
    private float skipColorTimer = Mathf.PI * 1.5f;

	private Color baseSkipColor    = new Color(1f,1f,1f, 1f);							//texture color when skipping isn't possible
	private Color readySkipColor   = new Color(1f,0.671f,0.242f,1f);//texture color when skipping is possible
    	
	private BackToMain closingDelegate;		//delegate that is called when the credits are over
	private bool allowSkipping;				// if credits can be skipped by pressing [skip] button
	private float currentLineTime;					// time the label will be visible
	/// <summary>
	/// Selects which step nextLine runs next. 0 clears the title and shows the first team page. 1
	/// advances the team pages. 2 shows the first backer page. 3 advances the backer pages. At 4 no
	/// case matches, so the final text stays.
	/// </summary>
	private int creditsStage;
	/// <summary>
	/// Index into teamLabels or backerLabels, depending on creditsStage.
	/// </summary>
	private int currentLineStage;

    /// <summary>
    /// Static, so it is shared by every instance. Update runs the sequence only while it is true.
    /// </summary>
    public static bool rolling = false;

    /// <summary>
    /// Bracketed colour tags switch between gold headings and white names, and a blank line
    /// separates pages. baseContent begins with a single newline, so the last page of this text and
    /// the first names of baseContent form one page.
    /// </summary>
    private const string firstLinesContent = "[FFD700]Based on Story and Characters by[FFFFFF]\n" +
                                             "Alice \"Ace\" Morton\n\n" +
                                             "[FFFFFF]A game by\n" +
                                             "[FFD700]NIMBLE PIXEL WORKS\n\n" +
                                             "[FFD700]PROGRAMMING[FFFFFF]\n" +
                                             "Daniel Hartley\n" +
                                             "Peter Ronson\n" +
                                             "George Whitfield\n" +
                                             "Oliver Banks\n\n" +
                                             "[FFD700]ART[FFFFFF]\n" +
                                             "Samuel Hartwell\n" +
                                             "Alice \"Ace\" Morton\n\n" +
                                             "[FFD700]ADDITIONAL ART[FFFFFF]\n" +
                                             "Emma Collins\nVictor Lane\nNora Blake";
    /// <summary>
    /// Alternative opening, used when skipping is not allowed.
    /// </summary>
    private const string firstLinesJokeContent = "[FFD700]Based on Story and Characters by[FFFFFF]\n" +
                                                 "Bartholomew Noodlecrust\n\n" +
                                                 "[FFD700]PROGRAMMING[FFFFFF]\n" +
                                                 "Morty Hundredcats\n" +
                                                 "Jasper Skyhopper\n" +
                                                 "Felix Wobblyspring\n" +
                                                 "Otto Fiddlydiddlydoodlydee\n\n" +
                                                 "[FFD700]ART[FFFFFF]\n" +
                                                 "Rufus Veryveryveryveryveryverylongsurnameitsnotoveryetokitsovernow\n" +
                                                 "Bartholomew Noodlecrust\n\n" +
                                                 "[FFD700]ADDITIONAL ART[FFFFFF]\n" +
                                                 "Zops the Alien\n" +
                                                 "A dog\n" +
                                                 "Barack O. Bana";
    private const string baseContent =  "\nHenry Dalton\n" +
                                        "Thomas \"Tom\" Fielding\n" +
                                        "Adam Porter\n\n" +
                                        "[FFD700]GAME DESIGN[FFFFFF]\n" +
                                        "Samuel Hartwell\n" +
                                        "George Whitfield\n" +
                                        "Alice \"Ace\" Morton\n" +
                                        "Daniel Hartley\n\n" +
                                        "[FFD700]GAME LEVELS[FFFFFF]\n" +
                                        "Samuel Hartwell\n" +
                                        "Daniel Hartley\n" +
                                        "Walter Reed\n" +
                                        "Clara Benson\n" +
                                        "Martin Hale\n" +
                                        "Edward Flynn\n\n" +
                                        "[FFD700]MUSIC AND SFX[FFFFFF]\n" +
                                        "Alice \"Ace\" Morton\n" +
                                        "Frank Mercer\n" +
                                        "Lewis Garner\n" +
                                        "Ray \"Meh\" Sutton\n" +
                                        "Nocturnia\n" +
                                        "Daniel Hartley\n\n" +
                                        "[FFD700]MARKETING[FFFFFF]\n" +
                                        "Clara Benson\n" +
                                        "George Whitfield\n\n" +
                                        "[FFD700]Farpoint Interactive Ltd\n\n" +
                                        "[FFD700]Publishing Support[FFFFFF]\n" +
                                        "Min Ho Park\n" +
                                        "Ji Won Cho\n" +
                                        "Tae Yang Han\n" +
                                        "Dae Gyu Oh\n" +
                                        "Jun Ki Ryu\n" +
                                        "Kyung Soo Nam\n" +
                                        "Mi Ra Jang\n" +
                                        "Eun Ji Seo\n" +
                                        "Dong Wook Baek\n\n" +
                                        "[FFD700]Quality Assurance[FFFFFF]\n" +
                                        "Tae Yang Han\n\n" +
                                        "[FFD700]Localization Support[FFFFFF]\n" +
                                        "Ha Neul Moon\n" +
                                        "So Ra Lim\n" +
                                        "Eun Ji Seo\n" +
                                        "Na Rae Go\n" +
                                        "Chae Won Hwang\n";


	/// <summary>
	/// Starts a roll. It resets the skip gauge, activates this object, builds the pages and sets a
	/// 2.5 s title delay; hasGreenBackground toggles both background objects.
	/// </summary>
	public void RollCredits(BackToMain backDelegate, bool _allowSkipping, bool hasGreenBackground)
	{
		allowSkipping = _allowSkipping;
		skipTexture.enabled = true;
		skipCharge = 0f;
		skipTexture.fillAmount = skipCharge;
        skipColorTimer = Mathf.PI * 1.5f;
        skipTexture.color=baseSkipColor;

		closingDelegate = backDelegate;
		
		gameObject.SetActive(true);
	    rolling = true;

		normalLabel.text = string.Empty;
		
		// Non-skippable rolls show THE END with the joke opening. Skippable rolls show CREDITS
		// with the regular opening.
		if(!allowSkipping){
			bigLabel.text = "[FFD700]THE END[FFFFFF]";
			// StringSplitOptions.None keeps empty entries, so any run of extra blank lines would
			// become an empty page.
			teamLabels = (firstLinesJokeContent+baseContent).Split (new string[]{"\n\n"}, StringSplitOptions.None);
        }
		else{
			bigLabel.text = "[FFD700]CREDITS[FFFFFF]";
			teamLabels = (firstLinesContent+baseContent).Split (new string[]{"\n\n"}, StringSplitOptions.None);
        }
        
		
		string backerFile = backersList.text;
		// If the asset's text reads as empty, the raw bytes are decoded with the platform default
		// encoding instead.
		if(backerFile == string.Empty){
			backerFile = System.Text.Encoding.Default.GetString(backersList.bytes);
		}

		backerLabels = UtilityMethods.newLineSplitter(backerFile) ;

		//list of strings
		System.Collections.Generic.List<string> returnList = new System.Collections.Generic.List<string> ();

		int count = 0;
		const int maxPerStep = 5;
		string currentString = string.Empty;
		// count rises after each line, and a page closes when count reaches 6 or at the last line.
		// For example, 14 backers give pages of 6, 6 and 2 lines, joined by newlines with no
		// trailing newline.
		for (int i = 0; i < backerLabels.Length; i++) {
			currentString += backerLabels[i];
			count++;
			if(count > maxPerStep || i == backerLabels.Length - 1) {
				count = 0;
				returnList.Add (currentString);				
				currentString = string.Empty;
			}
			else{
				currentString += "\n";
			}
		}
		backerLabels = returnList.ToArray ();
		// currentLineTime holds the seconds the current text stays on screen before nextLine runs.
		currentLineTime = 2.5f;				// delay before animation
		creditsStage = 0;
		currentLineStage = 0;
        
		greenBg.SetActive(hasGreenBackground);
		bgScroller.SetActive(hasGreenBackground);
	}
	
	/// <summary>
	/// Update calls this once the page timer drops below zero. It shows the next text and sets how
	/// long that text stays.
	/// </summary>
	void nextLine()
	{
	    switch (creditsStage)
	    {
	        case 0:
	            bigLabel.text = string.Empty;
	            currentLineStage = 0;
	            normalLabel.text = teamLabels[currentLineStage];
	            currentLineTime = 3f;
				creditsStage++;
				break;
			case 1:
				currentLineStage++;
				// After the last team page, the backers heading shows for 4 s and starts the sound
				// effect that stopCredits and OnDisable stop.
				if(currentLineStage >= teamLabels.Length){ //go to next state

                    bigLabel.text = "[FFD700]SPECIAL THANKS" + "\n" +
                                    "TO OUR BACKERS![FFFFFF]";
                    EvilAudioManager.Self.PlaySFX("GLOBAL", "NomiUrlati", EvilAudioManager.LoopType.NoLoop);
                    normalLabel.text = string.Empty;
					currentLineTime = 4.0f;
					creditsStage++;
				}
				else{				//advance on the same state 1
					normalLabel.text = teamLabels[currentLineStage];
					currentLineTime = 3f;
				}
				break;
			case 2:
				creditsStage++;
				
				currentLineStage = 0;
				bigLabel.text = string.Empty;
				normalLabel.text = backerLabels[currentLineStage];
				// Each backer page stays on screen for 9.8 s.
				currentLineTime = 9.8f; 

                break;
			case 3:	
				currentLineStage++;
				// After the last backer page the closing message remains. currentLineTime is not
				// reset, so nextLine runs every frame, but stage 4 changes nothing.
				if(currentLineStage >= backerLabels.Length) {
					creditsStage++;
					normalLabel.text = string.Empty;
					bigLabel.text = "THANKS FOR PLAYING!";
				}
				else {
					normalLabel.text = backerLabels[currentLineStage];
					currentLineTime = 9.8f;
				}
				
				break;
		}
	}
		
	void Update()
	{
		//if label is active
		if(rolling){
			// Pacing follows the interface timer, not the gameplay timer.
			float deltaTime = EvilTimer.interfaceTimer.deltaTime;
			
			// The check comes before the decrement, so a page ends one frame after its timer turns
			// negative. For example, 3 s at 0.5 s per frame advances on the eighth frame.
			if(currentLineTime < 0f){
				nextLine();
			}
			else{
				currentLineTime -= deltaTime;
			}
			
            //if it's possible to skip, otherwise, texture isn't visible
			if(allowSkipping){
				//it's possible to skip now
            
				if(skipCharge > maximumSkipCharge){
					// The Sine value is mapped from -1..1 to 0..1, so the full gauge pulses
					// between the base and ready colours.
					skipTexture.color = Color.Lerp(baseSkipColor, readySkipColor, (Mathf.Sin (skipColorTimer) + 1f)*0.5f);
					skipColorTimer+=deltaTime*skipColorSpeed;

					//if button released
					if(BelsalorGameplay.getAnyButtonUp()){
						// A full gauge alone does not skip; the credits stop only on a later
						// button release. The method returns because the object has just been
						// deactivated.
						stopCredits();
						return;
					}

				}
				else{
					//if pressed, increase the skip charge, otherwise, decrease.
					if(BelsalorGameplay.getAnyButton()){
						// With the default speed of 1, holding passes the threshold after just
						// over a second. Releasing drains 1.5 times as fast, never below zero.
						skipCharge += deltaTime * skipFillSpeed;
					}
					else{
						skipCharge = Mathf.Max(0f, skipCharge - (deltaTime * skipFillSpeed * 1.5f));
					}
				}
			}
			// The gauge display follows skipCharge every frame. When skipping is off, it stays at
			// the 0 set by RollCredits.
			skipTexture.fillAmount = skipCharge;
		}
   
		
	}
	
    //stops credits
	public void stopCredits()
	{
	    // Makes repeated calls harmless, so the closing delegate runs only once per roll.
	    if (!rolling) return;

        EvilAudioManager.Self.StopSFXbyName("GLOBAL", "NomiUrlati", true);
        rolling = false;
        
		// Deactivating the object also triggers OnDisable, which stops the same sound again.
		gameObject.SetActive(false);
				
		if(closingDelegate != null)
	         closingDelegate();
		
		skipTexture.enabled = false;
	}
		
	public delegate void BackToMain();

    /// <summary>
    /// Stops the heading sound even when the object is disabled by means other than stopCredits.
    /// </summary>
    public void OnDisable()
    {
        EvilAudioManager.Self.StopSFXbyName("GLOBAL", "NomiUrlati", true);
    }
}
