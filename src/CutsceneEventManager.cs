/*
 * Runs scripted cutscenes picked by two keys: CameraManager.Instance.CutsceneId selects the scene
 * group and ActivePlayingCutsceneID the cutscene within it, while ActionInsideCutsceneID counts
 * stages inside that cutscene. StartCutscene resets the flags, hides every actor, records starting
 * values on first use, then calls OnCutsceneActionChanged to place actors and
 * UpdateCutsceneAnimations to start the wife's animation. Update advances CutsceneTime, and
 * FixedUpdate uses it to move vehicles and thugs and type out dialogue. LateUpdate watches the
 * wife's animator state to count loops and start crossfades, and each crossfade advances the
 * stage. EndCutscene restores the stored ambient colours and hides the container.
 */
using UnityEngine;
using System.Collections.Generic;


public class CutsceneEventManager : MonoBehaviour {
	/// <summary>
	/// Awake keeps whichever instance was assigned first, so a later manager does not replace it.
	/// </summary>
	public static CutsceneEventManager Instance;

	public GameObject CutsceneContainer;

	/// <summary>
	/// Index of the cutscene inside the scene group chosen by CameraManager.Instance.CutsceneId.
	/// </summary>
	public int ActivePlayingCutsceneID {
		get;
		set;
	}
	/// <summary>
	/// Stage counter: StartCutscene sets it to 0 and StartCrossfade adds one. Placement in
	/// OnCutsceneActionChanged reacts only to stage 0, and animations cover stages 0 to 4.
	/// </summary>
	public int ActionInsideCutsceneID {
		get;
		set;
	}
	/// <summary>
	/// Seconds since StartCutscene, advanced only while playing. Every timing threshold in
	/// UpdateCutsceneMovements is compared against it.
	/// </summary>
	public float CutsceneTime {
		get;
		set;
	}

	public bool IsCutscenePlaying {
		get;
		set;
	}

	void Awake() {
		Instance = Instance == null ? this : Instance;
		// The container stays hidden until StartCutscene shows it.
		CutsceneContainer.SetActive(false);
	}

	public void StartCutscene(int ID) {
		IsCutscenePlaying = true;
		ActivePlayingCutsceneID = ID;
		ActionInsideCutsceneID = 0;
		// The one-shot sound guards are cleared here so each run can play its screech and scream
		// again.
		HasCarScreeched = false;
		CutsceneContainer.SetActive(true);
		CutsceneTime = 0f;

		IsThugAnimating = false;
		IsPlayingCrossfade = false;
		ActiveWifeAnimation = 0;
		Talkbox.text = string.Empty;
		HasPlayedScream = false;
		
		// Every actor starts hidden, and OnCutsceneActionChanged shows only the ones the chosen
		// scene needs.
		Truck.SetActive(false);
		Van.SetActive(false);
		Jeep.SetActive(false);
		WifeAnimator.gameObject.SetActive(false);
		Thug1Animator.gameObject.SetActive(false);

		// Recording once keeps the stored colours as the level's originals, even if a darkened
		// scene is still applied when StartCutscene runs again. These values must exist before
		// OnCutsceneActionChanged scales them.
		if(!InitialPositionsRecorded) {
			OrigWifePosition = WifeAnimator.transform.position;
			OrigWifeRotation = WifeAnimator.transform.rotation;
			VanRigidbody = Van.GetComponent<Rigidbody>();
			Thug1Rigidbody = Thug1Animator.gameObject.GetComponent<Rigidbody>();
			TruckRigidbody = Truck.GetComponent<Rigidbody>();
			JeepRigidbody = Jeep.GetComponent<Rigidbody>();

			StoredAmbientSkyColor = RenderSettings.ambientSkyColor;
			StoredAmbientEquatorColor = RenderSettings.ambientEquatorColor;
			StoredAmbientGroundColor = RenderSettings.ambientGroundColor;

			InitialPositionsRecorded = true;
		}else {
			// On later runs the wife goes back to her recorded start, because scene group 4 moves
			// her.
			WifeAnimator.transform.position = OrigWifePosition;
			WifeAnimator.transform.rotation = OrigWifeRotation;
		}

		// Placement runs before the animation starts, so the wife is already active and positioned
		// when her animator is played.
		OnCutsceneActionChanged();

		UpdateCutsceneAnimations(ActivePlayingCutsceneID);
	}

	public void EndCutscene() {
		IsCutscenePlaying = false;
		RenderSettings.ambientSkyColor = StoredAmbientSkyColor;
		RenderSettings.ambientEquatorColor = StoredAmbientEquatorColor;
		RenderSettings.ambientGroundColor = StoredAmbientGroundColor;
		CutsceneContainer.SetActive(false);
	}

	void Update() {
		if(!IsCutscenePlaying) return;

		CutsceneTime += Time.deltaTime;
	}
	
	void LateUpdate() {
		if(!IsCutscenePlaying) return;

		// Read before ActiveWifeAnimation is overwritten below. A state change that follows a
		// tracked, nonzero animation is then taken as the end of a crossfade.
		bool crossfadeActive = ActiveWifeAnimation != 0;

		if(WifeAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == ActiveWifeAnimation) {
			float normalTime = WifeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;

			// With Loops 2, RemainingLoops goes 2→1 and then 1→0 at the end of each full play. The
			// third play then starts the crossfade at 70%.
			if(RemainingLoops <= 0) {
				if(!IsPlayingCrossfade && normalTime >= 0.7f) {
					StartCrossfade();
				}
			}else {
				if(normalTime >= 1f) {
					RemainingLoops--;
					WifeAnimator.Play(ActiveWifeAnimationName,0, 0f);
				}
			}
		}else {
			// Any new animator state is adopted as the tracked one. This covers the first Play
			// after SetAnimation, a crossfade landing, or an untracked start (hash 0).
			ActiveWifeAnimation = WifeAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash;

			if(crossfadeActive) {
				OnCrossfadeComplete();
			}
		}
	}
	
	/// <summary>
	/// Movement runs here so MovePosition and MoveRotation line up with the physics step. Inside
	/// FixedUpdate, Time.deltaTime returns the fixed timestep.
	/// </summary>
	void FixedUpdate() {
		if(!IsCutscenePlaying) return;

		UpdateCutsceneMovements(ActivePlayingCutsceneID);
	}

	/// <summary>
	/// The flag is set first so that SetAnimation, reached through UpdateCutsceneAnimations, blends
	/// on layer 1 instead of restarting layer 0.
	/// </summary>
	private void StartCrossfade() {
		IsPlayingCrossfade = true;
		ActionInsideCutsceneID++;
		OnCutsceneActionChanged();

		UpdateCutsceneAnimations(ActivePlayingCutsceneID);
		WifeAnimator.SetLayerWeight(1, 0.75f);
	}
	/// <summary>
	/// Replays on layer 0 the animation SetAnimation stored during the crossfade, starting halfway
	/// through, then removes the layer 1 influence.
	/// </summary>
	private void OnCrossfadeComplete() {
		IsPlayingCrossfade = false;

		WifeAnimator.Play(ActiveWifeAnimationName, 0, 0.5f);
		WifeAnimator.SetLayerWeight(1, 0f);
	}

	/// <summary>
	/// Speed is clamped to 0.1–10 before it is written to the PlaybackSpeed parameter, so 20
	/// becomes 10. Loops and name are stored for LateUpdate to use.
	/// </summary>
	public void SetAnimation(Animator AnimatorAnimation, string AnimationName, int Loops = 1, float AnimationSpeed = 1f) {
		
		WifeAnimator.linearVelocityBlending = true;

		AnimationSpeed = Mathf.Clamp(AnimationSpeed, 0.1f, 10f);
		AnimatorAnimation.SetFloat("PlaybackSpeed", AnimationSpeed);
		if(IsPlayingCrossfade) {
			AnimatorAnimation.CrossFade(AnimationName, 1.5f, 1, 0f);
		}else {
			AnimatorAnimation.Play(AnimationName, 0, 0f);
		}
		RemainingLoops = Loops;
		ActiveWifeAnimationName = AnimationName;
	}

	/// <summary>
	/// One-shot guards for the scream at 14 s and the screech at 4 s, reset by StartCutscene.
	/// </summary>
	bool HasPlayedScream;
	bool HasCarScreeched;
	/// <summary>
	/// Places and shows actors for the current scene group, cutscene and stage. The darkened
	/// ambient colours come from the stored originals, so repeated calls do not compound.
	/// </summary>
	public void OnCutsceneActionChanged() {
		switch(CameraManager.Instance.CutsceneId) {
			case 0:
				switch(ActivePlayingCutsceneID) {
					case 0:
						switch(ActionInsideCutsceneID) {
							case 0:
								// The van starts at the beginning of its path and faces along it,
								// so the later lerps start with no jump.
								Van.transform.position = VanBeziers[0].GetPoint(0f, 0, false);
								Van.transform.rotation = VanBeziers[0].GetDirection(0f, 0);
								Van.gameObject.SetActive(true);

								Truck.transform.position = TruckBeziers[0].GetPoint(0f, 0, false);
								Truck.transform.rotation = TruckBeziers[0].GetDirection(0f, 0);
								Truck.SetActive(true);

								WifeAnimator.gameObject.SetActive(true);

								// Half of each stored channel, alpha included. Cutscene 1 uses
								// 0.7.
								RenderSettings.ambientSkyColor = StoredAmbientSkyColor * 0.5f;
								RenderSettings.ambientEquatorColor = StoredAmbientEquatorColor * 0.5f;
								RenderSettings.ambientGroundColor = StoredAmbientGroundColor * 0.5f;
								break;
						}
						break;
					case 1:
						switch(ActionInsideCutsceneID) {
							case 0:
								if(!Van.activeSelf) Van.SetActive(true);
								if(WifeAnimator.gameObject.activeSelf) WifeAnimator.gameObject.SetActive(false);
								Van.transform.position = VanBeziers[1].GetPoint(0f, 0, false);
								Van.transform.rotation = VanBeziers[1].GetDirection(0f, 0);
								RenderSettings.ambientSkyColor = StoredAmbientSkyColor * 0.7f;
								RenderSettings.ambientEquatorColor = StoredAmbientEquatorColor * 0.7f;
								RenderSettings.ambientGroundColor = StoredAmbientGroundColor * 0.7f;
								break;
						}
						break;
				}
				break;


			case 4:
				switch(ActivePlayingCutsceneID) {
						case 0:
							switch(ActionInsideCutsceneID) {
								case 0:
									// Every position in this scene is placed relative to the dummy
									// helicopter, with height forced to 0.
									Transform bossPos = LevelEventManager.Instance.DummyHelicopter.transform;

									Truck.transform.position = TruckBeziers[1].GetPoint(0f, 0, false);
									Truck.transform.rotation = TruckBeziers[1].GetDirection(0f, 0);

									// The jeep sits 50 units back and 5 right of the helicopter,
									// facing 180°. The thug's target at 52 back ends just beyond
									// it.
									Vector3 jeepPos = bossPos.position + Vector3.back * 50f + Vector3.right * 5f;
									jeepPos.y = 0f;
									Jeep.transform.position = jeepPos;
									Jeep.transform.eulerAngles = new Vector3(0f, 180f, 0f);

									Truck.SetActive(true);
									Jeep.SetActive(true);
									WifeAnimator.gameObject.SetActive(true);
									Thug1Animator.gameObject.SetActive(true);

									Vector3 wifePos = bossPos.position + Vector3.forward * 3f;
									wifePos.y = 0f;
									WifeAnimator.transform.position = wifePos;

									Vector3 thugPos = bossPos.position + Vector3.back * 3f;
									thugPos.y = 0f;
									Vector3 thugTargetPos = bossPos.position + Vector3.back * 52f;
									thugTargetPos.y = 0f;
									// These shared transforms are rewritten so that
									// UpdateCutsceneMovements' scene 4 run goes from 3 to 52 units
									// behind the helicopter.
									Thug1SpawnTransform[1].position = thugPos;
									Thug1SpawnTransform[1].eulerAngles = new Vector3(0f, 180f, 0f);
									Thug1TargetTransform[1].position = thugTargetPos;

									Thug1Animator.transform.position = Thug1SpawnTransform[1].position;
									Thug1Animator.transform.eulerAngles = Thug1SpawnTransform[1].eulerAngles;
									break;
								}
							break;
							case 1:
								switch(ActionInsideCutsceneID) {
									case 0:

										Truck.SetActive(true);
										Truck.transform.position = TruckBeziers[1].GetPoint(0f, 0, false);
										Truck.transform.rotation = TruckBeziers[1].GetDirection(0f, 0);
									break;
								}
							break;
						}
						break;
		}
	}

	/// <summary>
	/// Dialogue prefixes use bracketed hex colour codes closed by [-].
	/// </summary>
	public UILabel Talkbox;

	/// <summary>
	/// Called each physics step with the current cutscene. Dialogue is typed out: InverseLerp maps
	/// CutsceneTime into 0–1 over a window, and that fraction of the characters is shown. For
	/// "Don't hurt me!" (14 characters, window 16.5–17), 16.75 s gives 0.5, which rounds to 7
	/// characters: "Don't h".
	/// </summary>
	public void UpdateCutsceneMovements(int ID) {
		int charCount = 0;
		float normalizedTime = 0f;
		float progress;
		switch(CameraManager.Instance.CutsceneId) {
			case 0:
				switch(ID) {
					case 0:
						if(CutsceneTime < 3f) {
							Talkbox.text = "12 hours ago..";
						}else if(CutsceneTime < 9f) {
							Talkbox.text = string.Empty;
						}else if(CutsceneTime < 13f) {
							string fullText = "Hey what do you think you're doing?!?\nYou almost hit me! What wou--";
							// InverseLerp clamps to 0–1, so charCount stays between 0 and the text
							// length and Substring stays in range. After the window ends, the full
							// text stays shown.
							normalizedTime = Mathf.InverseLerp(9f, 12.5f, CutsceneTime);
							charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
							Talkbox.text = "[ff77dd]Britney:[-] " + fullText.Substring(0, charCount);
						}else if(CutsceneTime < 16.5f) {
							if(CutsceneTime >= 14f && !HasPlayedScream) {
								SoundManager.Instance.PlaySound("WomanScream", 1f, 1f);
								HasPlayedScream = true;
							}
							string fullText = "Put your hands up, you're coming with us!";
							normalizedTime = Mathf.InverseLerp(13f, 15f, CutsceneTime);
							charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
							Talkbox.text = "[7777FF]Soldier:[-] " + fullText.Substring(0, charCount);
						}else if(CutsceneTime < 20f) {
							string fullText = "Don't hurt me!";
							normalizedTime = Mathf.InverseLerp(16.5f, 17f, CutsceneTime);
							charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
							Talkbox.text = "[ff77dd]Britney:[-] " + fullText.Substring(0, charCount);
						}else {
							Talkbox.text = string.Empty;
						}

						if(CutsceneTime >= 4f) {
							if(!HasCarScreeched) {
								SoundManager.Instance.PlaySound("CarScreech", 1f, 1f);
								HasCarScreeched = true;
							}

							if(CutsceneTime >= 8f) {
								// The van covers its whole path between 8 and 9 seconds while the
								// lerp smooths its motion.
								progress = Mathf.Clamp01(CutsceneTime - 8f);
								// Each step closes 5·deltaTime of the gap to the path point. With
								// a 0.02 s step that is 10% of the remaining distance.
								VanRigidbody.MovePosition(Vector3.Lerp(Van.transform.position, VanBeziers[0].GetPoint(progress, 0, false), 5f * Time.deltaTime));
								VanRigidbody.MoveRotation(Quaternion.Lerp(Van.transform.rotation, VanBeziers[0].GetDirection(progress, 0), 10f * Time.deltaTime));
							}
						}

						// The first step past 12 s only activates the thug, and walking begins on
						// the next step. He walks from spawn[0] to target[0] over 5 s and is
						// halfway at 14.5 s. After 17 s his animator stops. Before 12 s he is
						// hidden.
						if(CutsceneTime >= 12f) {
							if(!Thug1Animator.gameObject.activeSelf) {
								Thug1Animator.gameObject.SetActive(true);
							}else {
								if(CutsceneTime < 17f) {
									if(!IsThugAnimating) {
										Thug1Animator.Play("walk_left", 0);
										Thug1Animator.Play("walk_left", 1);
										IsThugAnimating = true;
									}
									Thug1Rigidbody.MovePosition(Vector3.Lerp(Thug1SpawnTransform[0].position, Thug1TargetTransform[0].position, Mathf.Clamp01((CutsceneTime - 12f) / 5f)));
								}else {
									if(IsThugAnimating) {
										Thug1Animator.Stop();
										IsThugAnimating = false;
									}
								}
							}
						}else if(Thug1Animator.gameObject.activeSelf) {
							Thug1Animator.gameObject.SetActive(false);
						}
						break;

						case 1:
							// Cutscene 1 drives the van along VanBeziers[1] over 10 seconds,
							// starting at once.
							progress = Mathf.Clamp01(CutsceneTime / 10f);
							VanRigidbody.MovePosition(Vector3.Lerp(Van.transform.position, VanBeziers[1].GetPoint(progress, 0, false), 5f * Time.deltaTime));
							VanRigidbody.MoveRotation(Quaternion.Lerp(Van.transform.rotation, VanBeziers[1].GetDirection(progress, 0), 10f * Time.deltaTime));
							break;
						case 2:
							if(!Truck.activeSelf) {
								Truck.SetActive(true);
							}
							if(CutsceneTime < 3f) {
								Talkbox.text = "The Next Morning..";
							}else if(CutsceneTime < 8f) {
								string fullText = "We tracked Britney's phone back to here, tread carefully though as Dr.Crisis' soldiers are likely to be armed!";
								normalizedTime = Mathf.InverseLerp(3f, 7f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]Agent HQ:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 13f) {
								string fullText = "Don't worry about me, I'll make them pay for getting her involved..";
								normalizedTime = Mathf.InverseLerp(8f, 11f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]You:[-] " + fullText.Substring(0, charCount);
							}else {
								string fullText = "Head to the helipad on the roof, we saw Britney and Dr.Crisis up there.. Save her before it's too late!";
								normalizedTime = Mathf.InverseLerp(13f, 17f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]Agent HQ:[-] " + fullText.Substring(0, charCount);
							}

							// The truck follows three splines of TruckBeziers[0]: spline 0 over
							// 0–10 s, spline 1 over 10–15 s and spline 2 over 15–25 s. At 12.5 s
							// it uses spline 1 at progress 0.5. Past 25 s it is no longer moved.
							if(CutsceneTime < 25f) {
								int splineId;
								if(CutsceneTime < 10f) {
									progress = Mathf.Clamp01((CutsceneTime) /10f);
									splineId = 0;
								}else if(CutsceneTime < 15f) {
									progress = Mathf.Clamp01((CutsceneTime - 10f)/5f);
									splineId = 1;
								}else {
									progress = Mathf.Clamp01((CutsceneTime - 15f)/10f);
									splineId = 2;
								}
								TruckRigidbody.MovePosition(Vector3.Lerp(Truck.transform.position, TruckBeziers[0].GetPoint(progress, splineId, false), 5f * Time.deltaTime));
								TruckRigidbody.MoveRotation(Quaternion.Lerp(Truck.transform.rotation, TruckBeziers[0].GetDirection(progress, splineId), 10f * Time.deltaTime));
							}
							break;
						
				}
				break;
			
				// Scene group 1 only types dialogue and moves nothing.
				case 1:
					switch(ID) {
						case 0:
							if(CutsceneTime < 6f) {
								string fullText = "Where are you taking me?! Let me out of this thing!";
								normalizedTime = Mathf.InverseLerp(0.5f, 3f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[ff77dd]Britney:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 14f) {
								string fullText = "Don't worry I'll make this quick, I'm just going to teach your friend a lesson!";
								normalizedTime = Mathf.InverseLerp(6f, 10f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]Dr.Crisis:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 19f) {
								string fullText = "You're not going anywhere! I'm taking you down and taking Britney home!";
								normalizedTime = Mathf.InverseLerp(14f, 17f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]You:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 28f) {
								string fullText = "Ha! You're going to take down a military grade helicopter with that weapon? Bring it on!";
								normalizedTime = Mathf.InverseLerp(19f, 24f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]Dr.Crisis:[-] " + fullText.Substring(0, charCount);
							}else {
								Talkbox.text = string.Empty;
							}
							break;
					}
					break;


				case 4:
					switch(ID) {
						case 0:

							// After 4 s the thug is hidden and his animation stopped. Before that,
							// he runs from spawn[1] to target[1] with progress CutsceneTime/4.
							if(CutsceneTime >= 4f) {
								if(Thug1Animator.gameObject.activeSelf) {
									Thug1Animator.gameObject.SetActive(false);
									if(IsThugAnimating) {
										Thug1Animator.Stop();
										IsThugAnimating = false;
									}
								}
								if(CutsceneTime >= 4.5f) {
									// Lerp(p, p + forward·14, dt) equals p + forward·14·dt, so
									// from 4.5 s the jeep drives forward at a steady 14 units per
									// second.
									JeepRigidbody.MovePosition(Vector3.Lerp(Jeep.transform.position, Jeep.transform.position + Jeep.transform.forward * 14f, Time.deltaTime));
								}
							}else {
								if(!IsThugAnimating) {
									Thug1Animator.Play("run_01", 0);
									Thug1Animator.Play("run_01", 1);
									IsThugAnimating = true;
								}
								Thug1Rigidbody.MovePosition(Vector3.Lerp(Thug1SpawnTransform[1].position, Thug1TargetTransform[1].position, Mathf.Clamp01((CutsceneTime) / 4f)));
							}
							break;

						case 1:
							if(CutsceneTime < 7f) {
								string fullText = "Are you sure you're ok Britney? You were in a helicopter crash!";
								normalizedTime = Mathf.InverseLerp(2f, 5f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]You:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 12f) {
								string fullText = "Ha! It takes more than that to take me down, I'm fine!";
								normalizedTime = Mathf.InverseLerp(7f, 10f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[ff77dd]Britney:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 15f) {
								string fullText = "What happened to Dr.Crisis?";
								normalizedTime = Mathf.InverseLerp(10f, 13f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]You:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 20f) {
								string fullText = "He fled from the crash and escaped by vehicle..";
								normalizedTime = Mathf.InverseLerp(15f, 18f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[ff77dd]Britney:[-] " + fullText.Substring(0, charCount);
							}else if(CutsceneTime < 25f) {
								string fullText = "We can't let him go this easily.. HQ track Dr.Crisis' vehicle via satellite uplink, we've got another job to do.";
								normalizedTime = Mathf.InverseLerp(20f, 23f, CutsceneTime);
								charCount = Mathf.RoundToInt(fullText.Length * normalizedTime);
								Talkbox.text = "[7777FF]You:[-] " + fullText.Substring(0, charCount);
							}else {
								// From 25 s on this closing line stays shown.
								Talkbox.text = "To be continued..";
							}

							// The truck starts along TruckBeziers[1] at 23 s and reaches the end
							// of its progress at 33 s.
							if(CutsceneTime >= 23f) {
									progress = Mathf.Clamp01((CutsceneTime - 23f) / 10f);
									TruckRigidbody.MovePosition(Vector3.Lerp(Truck.transform.position, TruckBeziers[1].GetPoint(progress, 0, false), 5f * Time.deltaTime));
									TruckRigidbody.MoveRotation(Quaternion.Lerp(Truck.transform.rotation, TruckBeziers[1].GetDirection(progress, 0), 10f * Time.deltaTime));
							}
							break;
						
				}
		break;
	}
}

	public void UpdateCutsceneAnimations(int ID) {
		// Chooses by scene, as OnCutsceneActionChanged does; each scene's animations are for its first stage.
		if(ID != 0) return;
		switch(CameraManager.Instance.CutsceneId) {
			case 0:
				// Stages follow StartCrossfade's increments. Stage 4 stops the animator and clears
				// the tracked hash, so LateUpdate does not take the next state change as the end
				// of a crossfade.
				switch(ActionInsideCutsceneID) {
					case 0:
						// Two loops: two full plays, then a crossfade at 70% of the third.
						SetAnimation(WifeAnimator, "WalkFWD", 2, 1f);
						break;
					case 1:
						SetAnimation(WifeAnimator, "Arguing", 1, 1f);
						break;
					case 2:
						SetAnimation(WifeAnimator, "BackawayAttacker", 1, 1f);
						break;
					case 3:
						SetAnimation(WifeAnimator, "BackawayAttacker", 1, 1f);
						break;
					case 4:
						WifeAnimator.Stop();
						ActiveWifeAnimation = 0;
						break;
				}
				break;
			case 4:
				switch(ActionInsideCutsceneID) {
					case 0:
						// Five loops give five full plays, then a crossfade at 70% of the sixth.
						SetAnimation(WifeAnimator, "Run_Impulse", 5, 1f);
						break;
				}
				break;
		}
	}

		//Events dependant on animation progress, Lets give her some awesome
		//Body language to make her seem like the awesome charater she is :)
	public Animator WifeAnimator;
	public Animator Thug1Animator;
	/// <summary>
	/// Short name hash of the tracked wife animation; 0 means no animation is being tracked.
	/// </summary>
	public int ActiveWifeAnimation;
	public string ActiveWifeAnimationName;
	/// <summary>
	/// Restarts still due before the crossfade; LateUpdate lowers it.
	/// </summary>
	public int RemainingLoops;

	//Cutscene vehicle paths
	public GameObject Van;
	public GameObject Truck;
	public GameObject Jeep;

	/// <summary>
	/// Cached in the first StartCutscene.
	/// </summary>
	Rigidbody VanRigidbody;
	Rigidbody Thug1Rigidbody;
	Rigidbody TruckRigidbody;
	Rigidbody JeepRigidbody;
	/// <summary>
	/// VanBeziers index 0 serves cutscene 0 and index 1 cutscene 1. TruckBeziers[0] holds the three
	/// splines of cutscene 2, and TruckBeziers[1] is used in scene group 4.
	/// </summary>
	public List<BezierCurve> VanBeziers = new List<BezierCurve>();
	public List<BezierCurve> TruckBeziers = new List<BezierCurve>();
	public List<BezierCurve> JeepBeziers = new List<BezierCurve>();
	/// <summary>
	/// Index 0 holds the scene 0 walk endpoints. Index 1 is repositioned in OnCutsceneActionChanged
	/// for scene group 4.
	/// </summary>
	public List<Transform> Thug1SpawnTransform = new List<Transform>();
	public List<Transform> Thug1TargetTransform = new List<Transform>();

	/// <summary>
	/// Wife's pose from the first StartCutscene, restored on every later one.
	/// </summary>
	Vector3 OrigWifePosition;
	Quaternion OrigWifeRotation;

	bool IsPlayingCrossfade;
	bool InitialPositionsRecorded;

	/// <summary>
	/// Keeps the thug's Play calls to one per movement phase instead of one per physics step.
	/// </summary>
	bool IsThugAnimating;


	//Level Color
	Color StoredAmbientSkyColor;
	/// <summary>
	/// Level ambient colours captured on first start. The darkened scenes are scaled from them, and
	/// EndCutscene restores them.
	/// </summary>
	Color StoredAmbientEquatorColor;
	Color StoredAmbientGroundColor;
}
