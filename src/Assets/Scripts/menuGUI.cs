/*
 * Runs a touch-driven main menu built from GUITexture elements. Start works out each element's
 * pixel rectangle from the screen size and hides everything except the start buttons. Update then
 * runs a state machine keyed on menuMode, hit-testing each new touch against the elements of the
 * current screen. Each transition pairs Hide helpers for the screen being left with Display
 * helpers for the next one; these helpers only toggle enabled flags, colors and rectangles.
 * Settings, unlocks, completion flags and medals live in PlayerPrefs under keys built from
 * chapter, LevelType name and level index, and scenes load by names built the same way. OnGUI
 * draws only the tilt sensitivity slider.
 */
using UnityEngine;

public class menuGUI : MonoBehaviour {

	public GUISkin guiSkin;
	public GUITexture startBtn;
	public GUITexture settingsBtn;
	public GUITexture quitBtn;
	public GUITexture musicTxt;
	public GUITexture musicSp;
	public GUITexture musicSpSi;
	public GUITexture effectsTxt;
	public GUITexture effectsSp;
	public GUITexture effectsSpSi;
	public GUITexture deleteProgressionBtn;
	public GUITexture controlsTxt;
	public GUITexture controlTilt;
	public GUITexture controlProgresive;
	public GUITexture controlArrows;
	public GUITexture simulationPhysicsBtn;
	public GUITexture arcadePhysicsBtn;
	public GUITexture sensitivityTxt;
	/// <summary>
	/// Value of the OnGUI slider, clamped to .235 to .85. DisplaySettingsMenu loads it from
	/// PlayerPrefs with a default of .45, and it is written back when leaving settings or deleting
	/// progress.
	/// </summary>
	float tiltSensitivity;
	/// <summary>
	/// True only while the tilt control scheme is selected in settings; OnGUI draws the slider only
	/// when it is set.
	/// </summary>
	bool displaySensitivitySlider = false;
	public GUITexture areYouSureTxt;
	public GUITexture yesBtn;
	public GUITexture noBtn;
	public GUITexture backBtn;
	public GUITexture rightArrow;
	public GUITexture leftArrow;
	/// <summary>
	/// Indexed by currentChapter, which the arrows wrap over 0 to 4, so at least five titles are
	/// needed. All titles share one rectangle and only the current one is enabled.
	/// </summary>
	public GUITexture [] chapterTitles;
	public GUITexture trainingBtn;
	public GUITexture competitionBtn;
	public GUITexture competitionLock;
	public GUITexture trainingLock;
	public GUITexture unlockTrainingTxt;
	public GUITexture unlockCompetitionTxt;
	/// <summary>
	/// Set by DisplayChaptersMenu from the stored unlock keys and checked in Update before a
	/// training or competition tap is accepted.
	/// </summary>
	bool isCompetitionLocked = true;
	bool isTrainingLocked = true;
	public GUITexture timeAttackLocked;
	public GUITexture careerTxt;
	public GUITexture timeAttackTxt;
	/// <summary>
	/// Level buttons use indexes 0 to 3 for training and 0 to 7 for competition and time attack, so
	/// eight entries are needed. okLevels and the three medal arrays run parallel to it by index.
	/// </summary>
	public GUITexture [] levels;
	public GUITexture [] okLevels;
	public GUITexture [] goldMedals;
	public GUITexture [] silverMedals;
	public GUITexture [] bronzeMedals;
	public GUITexture notAvailableInDemoTxt;
	public GUITexture wantToImproveSkills;
	public GUITexture yeahSureTxt;
	public GUITexture no2;
	public GUITexture thankYou;

	/// <summary>
	/// Names the screen that is showing; Update dispatches every touch and the Escape key on this
	/// value.
	/// </summary>
	enum MenuMode{StartMenu,SettingsMenu,QuitMenu,LevelTypeSelectionMenu,LevelSelection,DeleteProgressionConfirmation,GameModeSelectionMenu,TimeAttackSelectionPanel,GoingToFullGame,ThankYou};
	MenuMode menuMode;

	/// <summary>
	/// Chapter shown on the level type and time attack screens, kept in 0..4 by the arrow handlers.
	/// </summary>
	int currentChapter;

	enum LevelType{Training,Competition};
	LevelType currentLevelsType;

	public AudioClip musicClip;
	public AudioClip nextChapterClip;
	AudioSource as_music;
	/// <summary>
	/// Short click sound played on settings taps and chapter changes when sound effects are on.
	/// </summary>
	AudioSource as_nextChapter;
	/// <summary>
	/// Mirrors the Effects PlayerPrefs value, where 1 or a missing key means on.
	/// </summary>
	bool isSoundEffectsEnabled;

	// Use this for initialization
	void Start () {

		displaySensitivitySlider = false;

		menuMode = MenuMode.StartMenu;

		// The start buttons stack in one column, each Screen.width/3.5 wide and half that high,
		// with equal gaps above, between and below. On 800x480 the width is 228, the height 114
		// and the gap (480 - 342) / 4 = 34, with x = 286. Start sits at y 330, Settings at 182 and
		// Quit at 34, so the largest y is the top button.
		int height = (int)(Screen.width / 3.5f);
		int spacing = (int)(height / 2f);
		int initialSpace = (Screen.height - (3 * spacing)) / 4;
		int x = Screen.width / 2 - height / 2;
		startBtn.pixelInset = new Rect (x, 3 * initialSpace + 2 * spacing, height, spacing);
		settingsBtn.pixelInset = new Rect (x, 2 * initialSpace + spacing, height, spacing);
		quitBtn.pixelInset = new Rect (x, initialSpace, height, spacing);

		// Yes and No share one row at 30% of the screen height, centered on 29% and 70% of the
		// width. The full-game prompt reuses these rectangles for its own answers.
		noBtn.pixelInset = new Rect ((int)(Screen.width * 0.7f - 0.5f * height), (int)(0.3f* Screen.height), height, spacing);
		yesBtn.pixelInset = new Rect ((int)(Screen.width * 0.29f - 0.5f * height), (int)(0.3f* Screen.height), height, spacing);
		yeahSureTxt.pixelInset = yesBtn.pixelInset;
		no2.pixelInset = noBtn.pixelInset;

		// Width and height are recomputed for the wide question banner, which is placed near the
		// top using the gap from the start layout.
		height = (int)(Screen.width * 0.66f);
		spacing = height / 4;
		x = Screen.width / 2 - height / 2;
		areYouSureTxt.pixelInset = new Rect (x, Screen.height - spacing - 2 * initialSpace, height, spacing);
		wantToImproveSkills.pixelInset = areYouSureTxt.pixelInset;
		HideLinkToFullGameMenu ();

		HideConfirmationMenu ();

		// Chapter titles are half the screen width and a quarter of that high, 10 pixels below the
		// top edge; they start hidden.
		height = (int)(Screen.width * .5f);
		spacing = height / 4;
		x = Screen.width / 2 - height / 2;
		int y = Screen.height - 10 - spacing;
		foreach (GUITexture c in chapterTitles) {
						c.pixelInset = new Rect (x, y, height, spacing);
						c.enabled = false;
				}

		// Arrows sit one margin beside the title and the back button is centered on the bottom
		// edge, all scaled from margin = (Screen.width - titleWidth) / 8. At 800 wide the margin
		// is 50, so each arrow is 100x50 and back is 150x75.
		int margin = (Screen.width - height) / 8;
		rightArrow.pixelInset = new Rect (x + height + margin, y + .25f * spacing, margin * 2, margin);
		leftArrow.pixelInset = new Rect (x - 3 * margin, y + .25f * spacing, margin * 2, margin);
		backBtn.pixelInset = new Rect (Screen.width * .5f - margin, 0, margin * 3, (int)(margin * 1.5f));

		// Chapter menus
		float topH = chapterTitles [0].pixelInset.y;
		// Training and competition share one row between the back button and the chapter title.
		// Height is the smaller of 35% of that band and 9.5% of the width. Each button is four
		// heights wide, with equal margins around the pair.
		height = Mathf.Min ((int)((topH - backBtn.pixelInset.height) * .35f), (int)(Screen.width * .095f));
		spacing = height * 4;
		initialSpace = (int)((topH - backBtn.pixelInset.height - 2 * height) / 2f);
		margin = (Screen.width - 2*spacing) / 3;
		y = (int)(backBtn.pixelInset.height + initialSpace + height);
		trainingBtn.pixelInset = new Rect (margin, y, spacing, height);
		competitionBtn.pixelInset = new Rect (2*margin+spacing, y, spacing, height);
		// Padlocks are square and centered horizontally on their button; each unlock hint sits
		// directly beneath its button.
		competitionLock.pixelInset = new Rect(competitionBtn.pixelInset.x + spacing / 2 - height / 2, y, height, height);
		trainingLock.pixelInset = new Rect(trainingBtn.pixelInset.x + spacing / 2 - height / 2, y, height, height);
		unlockCompetitionTxt.pixelInset = new Rect (competitionBtn.pixelInset.x, competitionBtn.pixelInset.y - spacing / 4, spacing, spacing / 4);
		unlockTrainingTxt.pixelInset = new Rect (trainingBtn.pixelInset.x, trainingBtn.pixelInset.y - spacing / 4, spacing, spacing / 4);

		// Settings items
		int numY = 6;
		topH = Screen.height;
		// Six rows fit with 0.6 of a row height as each gap above, between and below, giving
		// height = (H - backHeight) / (6 + 7 * 0.6). With H 480 and back height 75 this is 39. The
		// cap at a tenth of the width keeps the eight-height-wide buttons on screen.
		height = (int)((topH - backBtn.pixelInset.height) / (numY+(numY+1) * .6f));
		if (height * 10 > Screen.width) {
			height = Screen.width/10;
		}
		margin = (Screen.width - 6 * height) / 3;
		// initialSpace shares the leftover height among the seven gaps, and each row's y counts
		// down from the top by one gap plus one row. With the numbers above the gap is 24, and the
		// rows start at y 417, 354 and 291.
		initialSpace = (int)((topH - backBtn.pixelInset.height- (numY * height)) / (numY + 1));
		int count = 0;
		y = Screen.height - (++count) * (initialSpace+height);
		musicTxt.pixelInset = new Rect(margin,y,4*height,height);
		// The on and off icons share a rectangle, so toggling enabled swaps which one shows.
		Rect r = new Rect (2 * margin + 4 * height, y, height, height);
		musicSpSi.pixelInset = r;
		musicSp.pixelInset = r;

		y = Screen.height - (++count) * (initialSpace+height);
		effectsTxt.pixelInset = new Rect(margin,y,4*height,height);
		r = new Rect (2 * margin + 4 * height, y, height, height);
		effectsSpSi.pixelInset = r;
		effectsSp.pixelInset = r;

		y = Screen.height - (++count) * (initialSpace+height);
		controlsTxt.pixelInset = new Rect(margin,y,4*height,height);
		// The three control-scheme icons stack in one larger square; only the icon matching the
		// stored Controls value is enabled.
		r = new Rect(2 * margin + 4 * height, y, 1.8f*height, 1.8f*height);
		controlTilt.pixelInset = r;
		controlArrows.pixelInset = r;
		controlProgresive.pixelInset = r;

		y = Screen.height - (++count) * (initialSpace+height);
		sensitivityTxt.pixelInset = new Rect (margin,y,4*height,height);

		y = Screen.height - (++count) * (initialSpace+height);
		// The physics and delete buttons are centered and eight row heights wide.
		x = Screen.width/2 - 4 * height;
		r = new Rect (x, y, 8* height, height);
		simulationPhysicsBtn.pixelInset = r;
		arcadePhysicsBtn.pixelInset = r;

		y = Screen.height - (++count) * (initialSpace+height);
		deleteProgressionBtn.pixelInset = new Rect (x, y, 8 * height, height);

		// Time Attack Btn
		topH = Screen.height;
		// The career and time attack labels are four times as wide as high. If the height from the
		// free band would make them wider than the screen, the width drops to two thirds of the
		// screen and the height follows. Gaps above, between and below are equal.
		height = (int)((topH - backBtn.pixelInset.height) / 3.5f);
		spacing = 4 * height;
		if (spacing > Screen.width) {
			spacing = (int)(Screen.width * 0.67f);
			height = spacing/4;
		}
		initialSpace = (int)((Screen.height - backBtn.pixelInset.height - 2 * height) / 3f);

		x = Screen.width / 2 - spacing / 2;
		y = Screen.height - height - initialSpace;
		careerTxt.pixelInset = new Rect (x, y, spacing, height);
		timeAttackTxt.pixelInset = new Rect (x, Screen.height - 2 * height - 2*initialSpace, spacing, height);

		// Locked Time Attack Panel
		topH = Screen.height - (chapterTitles [0].pixelInset.height + 10) - backBtn.pixelInset.height;
		height = (int)(topH / 2f);
		spacing = 4 * height;
		if (spacing > Screen.width) {
			spacing = (int)(Screen.width * 0.67f);
			height = spacing/4;
		}
		initialSpace = (int)((topH - height) / 2f);
		timeAttackLocked.pixelInset = new Rect (Screen.width / 2 - spacing / 2, backBtn.pixelInset.height + initialSpace, spacing, height);
		notAvailableInDemoTxt.pixelInset = timeAttackLocked.pixelInset;
		notAvailableInDemoTxt.enabled = false;

		HideTimeAttackPanel ();

		// Everything except the start buttons ends up hidden, matching the StartMenu mode set
		// above.
		HideGameModeSelectionMenu ();
		HideChaptersMenu ();
		HideLevelsMenusGeneralItems ();
		HideLevelBtns ();
		HideSettingsMenu ();

		// PlayerPrefs
		currentChapter = 0;
		// Chapter 0 training is always stored as unlocked, so DisplayChaptersMenu skips its
		// previous-chapter check for chapter 0. The key uses the enum name, giving level0Training.
		PlayerPrefs.SetInt ("level0" + LevelType.Training, 1);
		if (PlayerPrefs.GetInt ("Effects", 1) == 1) {
						isSoundEffectsEnabled = true;
				} else {
						isSoundEffectsEnabled = false;
				}

		// Two sources sit on this object, one looping the music and one playing the click, both at
		// 0.2 volume. Music starts only if the stored Music flag is 1 or missing.
		as_music = gameObject.AddComponent<AudioSource> ();
		as_music.clip = musicClip;
		as_music.volume = 0.2f;
		as_nextChapter = gameObject.AddComponent<AudioSource> ();
		as_nextChapter.clip = nextChapterClip;
		as_nextChapter.volume = 0.2f;
		if (PlayerPrefs.GetInt ("Music", 1) == 1) {
			as_music.loop = true;
			as_music.Play ();
		}

		// The thank-you message reuses the middle start button's rectangle.
		thankYou.pixelInset = settingsBtn.pixelInset;
		thankYou.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

		// Only touches in the Began phase count, so holding or dragging fires nothing. A handler
		// that changes menuMode affects later touches in the same frame.
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {		

				// GENERAL
				if (menuMode == MenuMode.StartMenu) {
					if (quitBtn.HitTest(touch.position) ){
						// Full alpha marks the pressed button; DisplayStartMenu restores the idle
						// alpha of 100/255.
						quitBtn.color = new Color(quitBtn.color.r,quitBtn.color.g,quitBtn.color.b,1f);
						HideStartMenu ();
						DisplayConfirmationMenu ();
						menuMode = MenuMode.QuitMenu;
					} 
					else if (startBtn.HitTest(touch.position)) {
										startBtn.color = new Color(startBtn.color.r,startBtn.color.g,startBtn.color.b,1f);
										menuMode = MenuMode.GameModeSelectionMenu;
										DisplayGameModeSelectionMenu ();
										HideStartMenu ();
								}
						else if (settingsBtn.HitTest(touch.position)) {
							settingsBtn.color = new Color(settingsBtn.color.r,settingsBtn.color.g,settingsBtn.color.b,1f);
							// DisplaySettingsMenu sets menuMode itself.
							DisplaySettingsMenu ();
					}
				} else if (menuMode == MenuMode.SettingsMenu) {
					if (musicTxt.HitTest(touch.position) || musicSp.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
							as_nextChapter.Play();
						}
						// musicSpSi is shown when music is off. A tap while it is showing turns
						// music on, and the flip after saving hides it.
						if (musicSpSi.enabled) {
							PlayerPrefs.SetInt ("Music", 1);
							as_music.loop = true;
							as_music.Play ();
						} else {
							PlayerPrefs.SetInt ("Music", 0);
							as_music.Stop();
						}
						PlayerPrefs.Save ();
						musicSpSi.enabled = !musicSpSi.enabled;
					} else if (effectsTxt.HitTest(touch.position) || effectsSp.HitTest(touch.position)) {
						
						// Same inversion as music: a visible effectsSpSi means effects are off, so
						// this branch turns them on and plays the click as feedback.
						if (effectsSpSi.enabled) {
							isSoundEffectsEnabled = true;
							PlayerPrefs.SetInt ("Effects", 1);
							PlayerPrefs.Save ();
							as_nextChapter.Play();
						} else {
							isSoundEffectsEnabled = false;
							PlayerPrefs.SetInt ("Effects", 0);
							PlayerPrefs.Save ();
						}
						
						effectsSpSi.enabled = !effectsSpSi.enabled;
					} else if (deleteProgressionBtn.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
										as_nextChapter.Play ();
								}
								// Saved before leaving settings; the confirmed delete later writes
								// tiltSensitivity back after clearing all keys.
								PlayerPrefs.SetFloat("TiltSensitivity",tiltSensitivity);
								menuMode = MenuMode.DeleteProgressionConfirmation;
								HideSettingsMenu ();
								DisplayConfirmationMenu ();
					} else if (controlsTxt.HitTest(touch.position) || controlTilt.HitTest(touch.position) || controlProgresive.HitTest(touch.position) || controlArrows.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
										as_nextChapter.Play ();
								}
						// Controls holds 0, 1 or 2 and defaults to 1. The value is incremented and
						// the branch is picked on the new value, giving the cycle progressive (0),
						// arrows (1), tilt (2), then back to progressive. For example, a stored 2
						// becomes 3, shows the progressive icon and is wrapped to 0 before saving.
						int i=PlayerPrefs.GetInt("Controls",1);
						i++;

						if (i == 1) {
							controlProgresive.enabled = false;
							controlArrows.enabled = true;
						}else if (i == 2) {
							controlArrows.enabled = false;
							controlTilt.enabled = true;
							sensitivityTxt.enabled = true;
							displaySensitivitySlider=true;
						}else if (i==3) {
							controlTilt.enabled = false;
							sensitivityTxt.enabled = false;
							displaySensitivitySlider = false;
							controlProgresive.enabled = true;
							i = 0;
						}

						
						PlayerPrefs.SetInt("Controls",i);
						PlayerPrefs.Save();
					} else if (arcadePhysicsBtn.HitTest(touch.position) || simulationPhysicsBtn.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
										as_nextChapter.Play ();
								}
						// Physics 0, the default, shows the arcade button. Each tap flips the
						// stored value and which of the two overlapping buttons is visible.
						if (PlayerPrefs.GetInt("Physics",0)==0) {
							PlayerPrefs.SetInt("Physics",1);
							arcadePhysicsBtn.enabled=false;
							simulationPhysicsBtn.enabled=true;
						} else {
							PlayerPrefs.SetInt("Physics",0);
							simulationPhysicsBtn.enabled=false;
							arcadePhysicsBtn.enabled=true;
						}
						PlayerPrefs.Save();
					}else if (backBtn.HitTest(touch.position)) {
						// DisplayStartMenu also resets menuMode to StartMenu.
						PlayerPrefs.SetFloat("TiltSensitivity",tiltSensitivity);
						HideSettingsMenu ();
								DisplayStartMenu ();
						
					}
				} else if (menuMode == MenuMode.QuitMenu) {
					if (noBtn.HitTest(touch.position)) {
						noBtn.color = new Color(noBtn.color.r,noBtn.color.g,noBtn.color.b,1f);
						HideConfirmationMenu ();
						DisplayStartMenu ();
					} else if(yesBtn.HitTest(touch.position)) {
						yesBtn.color = new Color(yesBtn.color.r,yesBtn.color.g,yesBtn.color.b,1f);
						HideConfirmationMenu ();
						// Confirming quit does not exit yet. It shows the full-game offer, which
						// quits only through its No answer, Escape or the thank-you screen.
						DisplayLinkToFullGameMenu();
						menuMode = MenuMode.GoingToFullGame;
					}
				} else if (menuMode == MenuMode.GoingToFullGame) {
					if (yeahSureTxt.HitTest(touch.position)) {
						Application.OpenURL("market://details?id=com.MiriNix.TrialsOnTheBeachFree");
						HideLinkToFullGameMenu();
						thankYou.enabled = true;
						menuMode = MenuMode.ThankYou;
					} else if (no2.HitTest(touch.position)) {
						Application.Quit();
					}
				} else if (menuMode == MenuMode.ThankYou) {
					// Any new touch on the thank-you screen quits.
					Application.Quit();
				}
				// LEVEL MODE SELECTION
				else if (menuMode == MenuMode.LevelTypeSelectionMenu) {
					if (leftArrow.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
										as_nextChapter.Play ();
								}
						// change to previous chapter
						chapterTitles [currentChapter].enabled = false;
						// The old chapter's title is disabled before the index changes, and the
						// index wraps from 0 to 4.
						currentChapter--;
						if (currentChapter < 0) {
							currentChapter = 4;
						}
						chapterTitles [currentChapter].enabled = true;

						// DisplayChaptersMenu recomputes the lock state for the new chapter.
						DisplayChaptersMenu ();
					} else if (rightArrow.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
										as_nextChapter.Play ();
								}
						// change to next chapter
						chapterTitles [currentChapter].enabled = false;
						currentChapter++;
						if (currentChapter > 4) {
							currentChapter = 0;
						}
						chapterTitles [currentChapter].enabled = true;

						DisplayChaptersMenu ();
					} else if (backBtn.HitTest(touch.position)) {
						HideChaptersMenu ();
						HideLevelsMenusGeneralItems ();
						DisplayGameModeSelectionMenu ();
						menuMode = MenuMode.GameModeSelectionMenu;
					} else if (trainingBtn.HitTest(touch.position) && !isTrainingLocked) {
						menuMode = MenuMode.LevelSelection;
						currentLevelsType = LevelType.Training;

						HideChaptersMenu ();
						
						DisplayLevelBtns ();
					} else if (competitionBtn.HitTest(touch.position) && !isCompetitionLocked) {
						menuMode = MenuMode.LevelSelection;
						currentLevelsType = LevelType.Competition;

						HideChaptersMenu ();
						
						DisplayLevelBtns ();

					}
				} else if (menuMode == MenuMode.LevelSelection) {
					if (backBtn.HitTest(touch.position)) {
						HideLevelBtns ();
						DisplayChaptersMenu ();
						menuMode = MenuMode.LevelTypeSelectionMenu;
					} else {
						// Training shows four levels and competition eight. The scene name joins
						// chapter, type name and index, so chapter 0, Competition, index 5 loads
						// level0Competition5.
						int limit=4;
						if (currentLevelsType == LevelType.Competition) {
							limit = 8;
						}
						for (int i=0; i<limit; i++) {
					if (levels [i].HitTest (touch.position)) {
						Application.LoadLevel ("level" + currentChapter + currentLevelsType + i);
					}
				}
			}

				} else if (menuMode == MenuMode.DeleteProgressionConfirmation) {
					if (yesBtn.HitTest(touch.position)) {

						// DeleteAll wipes every key, so the settings are read first and written
						// back. Completion flags, unlocks, medals and GameMode are lost, and
						// chapter 0 training is stored as unlocked again.
						int music=PlayerPrefs.GetInt("Music",1);
						int sounds=PlayerPrefs.GetInt("Effects",1);
						int controls=PlayerPrefs.GetInt("Controls",1);
						int physics=PlayerPrefs.GetInt("Physics",0);

						PlayerPrefs.DeleteAll ();

						PlayerPrefs.SetInt("Music",music);
						PlayerPrefs.SetInt("Effects",sounds);
						PlayerPrefs.SetInt ("level0" + LevelType.Training, 1);
						PlayerPrefs.SetInt("Controls",controls);
						PlayerPrefs.SetInt("Physics",physics);
						PlayerPrefs.SetFloat("TiltSensitivity",tiltSensitivity);
						PlayerPrefs.Save ();
						HideConfirmationMenu ();
						// DisplaySettingsMenu puts menuMode back to SettingsMenu for both answers.
						DisplaySettingsMenu ();
					} else if (noBtn.HitTest(touch.position)) {
						HideConfirmationMenu ();
						DisplaySettingsMenu ();
					}
				} else if (menuMode == MenuMode.GameModeSelectionMenu) {
					if (careerTxt.HitTest(touch.position)) {
						// GameMode 0 marks career and 1 marks time attack; either choice restarts
						// at chapter 0.
						PlayerPrefs.SetInt("GameMode", 0);
						PlayerPrefs.Save();
						menuMode = MenuMode.LevelTypeSelectionMenu;
						currentChapter = 0;
						HideGameModeSelectionMenu ();
						DisplayChaptersMenu ();
						
					} else if (timeAttackTxt.HitTest(touch.position)) {
						PlayerPrefs.SetInt("GameMode", 1);
						PlayerPrefs.Save();
						menuMode = MenuMode.TimeAttackSelectionPanel;
						currentChapter = 0;
						HideGameModeSelectionMenu ();
						DisplayTimeAttackPanel ();
					} else if (backBtn.HitTest(touch.position)) {
						HideGameModeSelectionMenu ();
						DisplayStartMenu ();
					}
				} else if (menuMode == MenuMode.TimeAttackSelectionPanel) {
					if (leftArrow.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
										as_nextChapter.Play ();
								}
						// change to previous chapter
						chapterTitles [currentChapter].enabled = false;
						currentChapter--;
						if (currentChapter < 0) {
							currentChapter = 4;
						}
						chapterTitles [currentChapter].enabled = true;
						
						DisplayTimeAttackPanel ();
					} else if (rightArrow.HitTest(touch.position)) {
						if (isSoundEffectsEnabled) {
										as_nextChapter.Play ();
								}
						// change to next chapter
						chapterTitles [currentChapter].enabled = false;
						currentChapter++;
						if (currentChapter > 4) {
							currentChapter = 0;
						}
						chapterTitles [currentChapter].enabled = true;
						
						DisplayTimeAttackPanel ();
					} else if (backBtn.HitTest(touch.position)) {
						HideTimeAttackPanel ();
						DisplayGameModeSelectionMenu ();
						menuMode = MenuMode.GameModeSelectionMenu;
					} 
					// Level taps count only when the locked notice is hidden, that is when at
					// least six competition levels of the chapter are completed. They load the
					// competition scene of the tapped index.
					if (!timeAttackLocked.enabled) {
					for (int i=0; i<8; i++) {
						if (levels [i].HitTest (touch.position)) {
							Application.LoadLevel ("level" + currentChapter + "Competition" + i);
						}
					}
					}
				}
			}
		}

		// On the start menu Escape opens the full-game offer instead of quitting; on the offer it
		// quits, and elsewhere it steps back one screen.
		if (Input.GetKeyDown (KeyCode.Escape)) {
						if (menuMode == MenuMode.StartMenu) {
								HideStartMenu ();
								DisplayLinkToFullGameMenu ();
								menuMode = MenuMode.GoingToFullGame;
						} else if (menuMode == MenuMode.GoingToFullGame) {
							Application.Quit();
						} else if (menuMode == MenuMode.SettingsMenu) {
								PlayerPrefs.SetFloat ("TiltSensitivity", tiltSensitivity);
								HideSettingsMenu ();
								DisplayStartMenu ();
						} else if (menuMode == MenuMode.QuitMenu) {
								HideConfirmationMenu ();
								DisplayStartMenu ();
						} else if (menuMode == MenuMode.LevelTypeSelectionMenu) {
								// From the level type screen Escape goes straight to the start
								// menu rather than to mode selection.
								HideChaptersMenu ();
								HideLevelsMenusGeneralItems ();
								DisplayStartMenu ();
								menuMode = MenuMode.StartMenu;
						} else if (menuMode == MenuMode.LevelSelection) {
								HideLevelBtns ();
								DisplayChaptersMenu ();
								menuMode = MenuMode.LevelTypeSelectionMenu;
						} else if (menuMode == MenuMode.GameModeSelectionMenu) {
								HideGameModeSelectionMenu ();
								DisplayStartMenu ();
						} else if (menuMode == MenuMode.TimeAttackSelectionPanel) {
								HideTimeAttackPanel ();
								DisplayGameModeSelectionMenu ();
								menuMode = MenuMode.GameModeSelectionMenu;
						}
				}
	}

	void OnGUI() {

		GUI.skin = guiSkin;
		// Immediate-mode slider redrawn on every GUI pass while tilt is selected. It is aligned
		// with the sensitivity label row and spans from the control icon to 10 pixels from the
		// right edge.
		if (displaySensitivitySlider) {
			tiltSensitivity = GUI.HorizontalSlider(new Rect(controlArrows.pixelInset.x,sensitivityTxt.pixelInset.y,Screen.width-controlArrows.pixelInset.x-10,controlArrows.pixelInset.height/2f),tiltSensitivity,.235f,.85f);
		}
	}

	/// <summary>
	/// Hides every level button and completion tick. DisplayLevelBtns only ever enables ticks, so
	/// this must run before showing another chapter or type.
	/// </summary>
	void HideLevelBtns() {
		foreach (GUITexture btn in levels) {
						btn.enabled = false;
				}
		foreach(GUITexture btn in okLevels){
			btn.enabled = false;
		}
	}
	
	void HideChaptersMenu() {
		competitionBtn.enabled = false;
		unlockCompetitionTxt.enabled = false;
		competitionLock.enabled = false;
		trainingBtn.enabled = false;
		unlockTrainingTxt.enabled = false;
		trainingLock.enabled = false;
		rightArrow.enabled = false;
		leftArrow.enabled = false;
		notAvailableInDemoTxt.enabled = false;
	}
	
	/// <summary>
	/// Lays out and shows the level buttons for currentLevelsType in the band between the back
	/// button and the chapter title. Each level whose completion key equals 1 gets a half-size tick
	/// at its button's corner.
	/// </summary>
	void DisplayLevelBtns() {
		if (currentLevelsType == LevelType.Training) {
			// Square buttons take the smaller of width/6.5 and the band divided by 3.5, four per
			// row with five equal margins. Training centers one row: with title y 370, back height
			// 75 and width 800, the band is 295, height is min(123, 84) = 84, and the row y is 75
			// + 147 - 42 = 180.
			int height = Mathf.Min ((int)(Screen.width / 6.5f), (int)((chapterTitles [0].pixelInset.y - backBtn.pixelInset.height) / 3.5f));
			int margin = (Screen.width - 4 * height) / 5;
			float containerHeight = (chapterTitles [0].pixelInset.y - backBtn.pixelInset.height) / 2f;
			int initialSpace = (int)(backBtn.pixelInset.height+containerHeight-height/2);
			int currentMargin = margin;
			for (int i=0; i<4; i++) {
								levels [i].pixelInset = new Rect (currentMargin, initialSpace, height, height);
								if (PlayerPrefs.GetInt ("level" + currentChapter + currentLevelsType + i, 0) == 1) {
										okLevels [i].pixelInset = new Rect (currentMargin, initialSpace, height / 2, height / 2);
										okLevels [i].enabled = true;
								}
								levels [i].enabled = true;
								currentMargin += margin + height;
						}
		} else if (currentLevelsType == LevelType.Competition) {
			int height = Mathf.Min ((int)(Screen.width / 6.5f), (int)((chapterTitles [0].pixelInset.y - backBtn.pixelInset.height) / 3.5f));
			int margin = (Screen.width - 4 * height) / 5;
			// Competition uses two rows of four with the band cut into sevenths. The first row
			// sits at back height + two sevenths + one button height, the second at back height +
			// one seventh. With a band of 295 a seventh is 42, so the rows sit at 243 and 117.
			int containerHeight = (int)((chapterTitles [0].pixelInset.y- backBtn.pixelInset.height)/ 7f);
			int initialSpace = (int)(backBtn.pixelInset.height+(2 * containerHeight)+height);
			int index;
			for (int j=0; j<2; j++) {
								int currentMargin = margin;
								for (int i=0; i<4; i++) {
										index = i + 4 * j;
										levels [index].pixelInset = new Rect (currentMargin, initialSpace, height, height);
										// Competition buttons are drawn slightly translucent, at
										// an alpha of 190/255.
										levels [index].color = new Color(levels[index].color.r,levels[index].color.g,levels[index].color.b,190/255f);
										if (PlayerPrefs.GetInt ("level" + currentChapter + currentLevelsType + index, 0) == 1) {
												okLevels [index].pixelInset = new Rect (currentMargin, initialSpace, height / 2, height / 2);
												okLevels [index].enabled = true;
										}
										levels [index].enabled = true;
										currentMargin += margin + height;
								}
								initialSpace = (int)(backBtn.pixelInset.height+containerHeight);
						}
		}
	}
	
	/// <summary>
	/// Shows the time attack screen for currentChapter, first clearing the previous panel. It
	/// counts completed competition levels of the chapter. With six or more it lays out all eight
	/// buttons in the same two-row grid as competition; otherwise it shows the locked notice.
	/// </summary>
	void DisplayTimeAttackPanel() {
		HideTimeAttackPanel ();
		chapterTitles [currentChapter].enabled = true;
		rightArrow.enabled = true;
		leftArrow.enabled = true;
		backBtn.enabled = true;
		int n = 0;
		for (int i=0; i<8; i++) {
			if(PlayerPrefs.GetInt("level" + currentChapter + "Competition" + i,0)==1){
				n++;
			}
		}
		if (n >= 6) {

			int height = Mathf.Min ((int)(Screen.width / 6.5f), (int)((chapterTitles [0].pixelInset.y - backBtn.pixelInset.height) / 3.5f));
			int margin = (Screen.width - 4 * height) / 5;
			int containerHeight = (int)((chapterTitles [0].pixelInset.y - backBtn.pixelInset.height) / 7f);
			int initialSpace = (int)(backBtn.pixelInset.height+(2 * containerHeight)+height);
			int index;
			for (int j=0; j<2; j++) {
				int currentMargin = margin;
				for (int i=0; i<4; i++) {
					index = i + 4 * j;
					levels [index].pixelInset = new Rect (currentMargin, initialSpace, height, height);
					levels [index].color = new Color(levels[index].color.r,levels[index].color.g,levels[index].color.b,190/255f);
					// The medal key appends Medal to the level key: 1 is gold, 2 silver, 3 bronze,
					// and any other value shows none. Each medal is a quarter-size square at its
					// button's corner.
					int g=PlayerPrefs.GetInt ("level" + currentChapter + "Competition" + index+"Medal",0);
					if (g == 1) {
						goldMedals [index].pixelInset = new Rect (currentMargin, initialSpace, height / 4, height / 4);
						goldMedals [index].enabled = true;
					} else if (g == 2) {
						silverMedals [index].pixelInset = 	new Rect (currentMargin, initialSpace, height / 4, height / 4);
						silverMedals [index].enabled = true;
					} else if (g == 3) {
						bronzeMedals [index].pixelInset = new Rect (currentMargin, initialSpace, height / 4, height / 4);
						bronzeMedals [index].enabled = true;
					}	
					levels [index].enabled = true;
					currentMargin += margin + height;
				}
				initialSpace = (int)(backBtn.pixelInset.height+(containerHeight));
			}
			
		} else {
			timeAttackLocked.enabled = true;
		}

	}

	/// <summary>
	/// Reads currentChapter to hide the title, so it must run before the index changes.
	/// </summary>
	void HideTimeAttackPanel() {
		chapterTitles [currentChapter].enabled = false;
		rightArrow.enabled = false;
		leftArrow.enabled = false;
		backBtn.enabled = false;
		timeAttackLocked.enabled = false;
		HideMedals ();
		foreach (GUITexture cb in levels) {
			cb.enabled=false;
		}
	}
	
	/// <summary>
	/// Shows the level type screen for currentChapter and sets both lock flags along with their
	/// padlocks and hints.
	/// </summary>
	void DisplayChaptersMenu() {
		chapterTitles [currentChapter].enabled = true;
		competitionBtn.enabled = true;
		trainingBtn.enabled = true;
		rightArrow.enabled = true;
		leftArrow.enabled = true;
		backBtn.enabled = true;

		// Chapters above 0 hide both buttons, show notAvailableInDemoTxt and lock both types.
		if (currentChapter > 0) {
			competitionBtn.enabled = false;
			trainingBtn.enabled = false;
			notAvailableInDemoTxt.enabled = true;
			isTrainingLocked = true;
			isCompetitionLocked = true;
			competitionLock.enabled = false;
			unlockCompetitionTxt.enabled = false;
			trainingLock.enabled = false;
			unlockTrainingTxt.enabled = false;
		} else {
		notAvailableInDemoTxt.enabled = false;
		// Check if it must be unlocked
		if (PlayerPrefs.GetInt("level"+currentChapter + LevelType.Training, 0) == 0) {
			// Check if it should be unlocked
			int count=0;
			// Training unlocks once six of the eight competition levels of the previous chapter
			// are completed. For chapter 0 this check is skipped, because Start stores
			// level0Training.
			for (int i=0; i<8; i++) {
				if( PlayerPrefs.GetInt("level"+(currentChapter-1)+LevelType.Competition+i, 0) == 1){
					count++;
				}
			}
			if (count >= 6) {
				// The unlock is stored under the key without a level index, so later visits take
				// the already-unlocked branch.
				PlayerPrefs.SetInt("level"+currentChapter + LevelType.Training, 1);
				PlayerPrefs.Save();
				unlockTrainingTxt.enabled = false;
				trainingLock.enabled = false;
				isTrainingLocked = false;
			} else {
				unlockTrainingTxt.enabled = true;
				trainingLock.enabled = true;
				isTrainingLocked = true;
			}
		} else {
			unlockTrainingTxt.enabled = false;
			trainingLock.enabled = false;
			isTrainingLocked = false;
		}
		
		// Check if it must be unlocked
		if (PlayerPrefs.GetInt("level"+currentChapter + LevelType.Competition, 0) == 0) {
			// Check if it should be unlocked
			int count=0;
			// Competition unlocks once three of the four training levels of this chapter are
			// completed. For example, 2 of 4 leaves the padlock and hint showing and taps ignored.
			for (int i=0; i<4; i++) {
				if( PlayerPrefs.GetInt("level"+currentChapter+LevelType.Training+i, 0) == 1){
					count++;
				}
			}
			if (count >= 3) {
				PlayerPrefs.SetInt("level"+currentChapter + LevelType.Competition, 1);
				PlayerPrefs.Save();
				unlockCompetitionTxt.enabled = false;
				competitionLock.enabled = false;
				isCompetitionLocked = false;
			} else {
							unlockCompetitionTxt.enabled = true;
							competitionLock.enabled = true;
							isCompetitionLocked = true;
					}
		} else {
			unlockCompetitionTxt.enabled = false;
			competitionLock.enabled = false;
			isCompetitionLocked = false;
		}
		}
	}
	
	void HideGameModeSelectionMenu() {
		backBtn.enabled = false;
		timeAttackTxt.enabled = false;
		careerTxt.enabled = false;
	}
	
	void DisplayGameModeSelectionMenu() {
		backBtn.enabled = true;
		timeAttackTxt.enabled = true;
		careerTxt.enabled = true;
	}
	

	
	/// <summary>
	/// Hides the arrows, the back button and the current chapter's title. These are shared by the
	/// level type and level screens, so this reads currentChapter and must run before it changes.
	/// </summary>
	void HideLevelsMenusGeneralItems() {
		leftArrow.enabled = false;
		rightArrow.enabled = false;
		backBtn.enabled = false;
		chapterTitles [currentChapter].enabled = false;
	}
	
	void HideConfirmationMenu() {
		yesBtn.enabled = false;
		noBtn.enabled = false;
		areYouSureTxt.enabled = false;
	}

	/// <summary>
	/// Confirmation items start at 100/255 alpha; the quit handlers raise a tapped Yes or No to
	/// full alpha.
	/// </summary>
	void DisplayConfirmationMenu() {
		yesBtn.enabled = true;
		noBtn.enabled = true;
		areYouSureTxt.enabled = true;

		yesBtn.color = new Color(yesBtn.color.r,yesBtn.color.g,yesBtn.color.b,100/255f);
		noBtn.color = new Color(noBtn.color.r,noBtn.color.g,noBtn.color.b,100/255f);
		areYouSureTxt.color = new Color(areYouSureTxt.color.r,areYouSureTxt.color.g,areYouSureTxt.color.b,100/255f);
	}
	
	void HideSettingsMenu() {
		musicTxt.enabled = false;
		musicSp.enabled = false;
		musicSpSi.enabled = false;
		effectsSp.enabled = false;
		effectsTxt.enabled = false;
		effectsSpSi.enabled = false;
		backBtn.enabled = false;
		deleteProgressionBtn.enabled = false;
		controlsTxt.enabled = false;
		controlProgresive.enabled = false;
		controlTilt.enabled = false;
		controlArrows.enabled = false;
		arcadePhysicsBtn.enabled = false;
		simulationPhysicsBtn.enabled = false;
		displaySensitivitySlider = false;
		sensitivityTxt.enabled = false;
	}

	/// <summary>
	/// Resets the start buttons to idle alpha and sets menuMode, so callers returning here need not
	/// set it.
	/// </summary>
	void DisplayStartMenu() {

		startBtn.enabled = true;
		settingsBtn.enabled = true;
		quitBtn.enabled = true;

		startBtn.color = new Color(startBtn.color.r,startBtn.color.g,startBtn.color.b,100/255f);
		settingsBtn.color =	new Color(settingsBtn.color.r,settingsBtn.color.g,settingsBtn.color.b,100/255f);
		quitBtn.color = new Color(quitBtn.color.r,quitBtn.color.g,quitBtn.color.b,100/255f);

		menuMode = MenuMode.StartMenu;
	}

	void HideStartMenu() {

		startBtn.enabled = false;
		settingsBtn.enabled = false;
		quitBtn.enabled = false;

	}

	void HideLinkToFullGameMenu() {
		wantToImproveSkills.enabled = false;
		yeahSureTxt.enabled = false;
		no2.enabled = false;
	}
	void DisplayLinkToFullGameMenu() {
		wantToImproveSkills.enabled = true;
		yeahSureTxt.enabled = true;
		no2.enabled = true;
	}

	/// <summary>
	/// Enters settings and enables only the items matching the stored values: the off icons when
	/// Music or Effects is 0, one control icon for Controls 0, 1 or 2, and the physics button for
	/// the Physics value. The label and slider appear only for Controls 2. It only enables items,
	/// so it relies on HideSettingsMenu having cleared them.
	/// </summary>
	void DisplaySettingsMenu() {

		menuMode = MenuMode.SettingsMenu;
		HideStartMenu ();

		musicTxt.enabled = true;
		musicSp.enabled = true;
		if (PlayerPrefs.GetInt ("Music", 1) == 0) {
						musicSpSi.enabled = true;
				}
		effectsSp.enabled = true;
		effectsTxt.enabled = true;
		if (PlayerPrefs.GetInt ("Effects", 1) == 0) {
						effectsSpSi.enabled = true;
				}
		backBtn.enabled = true;
		deleteProgressionBtn.enabled = true;
		controlsTxt.enabled = true;
		int i=PlayerPrefs.GetInt("Controls",1);
		if (i == 0) {
			controlProgresive.enabled = true;
		}else if (i == 1) {
			controlArrows.enabled = true;
		}else if (i == 2) {
			controlTilt.enabled = true;
			sensitivityTxt.enabled = true;
			displaySensitivitySlider = true;
		}
		if (PlayerPrefs.GetInt("Physics",0)==0) {
			arcadePhysicsBtn.enabled=true;
		} else {
			simulationPhysicsBtn.enabled=true;
		}
		// Reloaded on every entry, replacing any slider value that was not saved.
		tiltSensitivity = PlayerPrefs.GetFloat ("TiltSensitivity", .45f);
	}

	/// <summary>
	/// Clears medals from every level slot so a chapter change leaves none from the previous
	/// chapter visible.
	/// </summary>
	void HideMedals() {
		foreach (GUITexture cb in goldMedals) {
						cb.enabled = false;
				}
		foreach (GUITexture cb in silverMedals) {
			cb.enabled = false;
		}
		foreach (GUITexture cb in bronzeMedals) {
			cb.enabled = false;
		}
	}
}
