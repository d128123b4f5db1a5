/*
 * Shared enums, generic Callback delegates and one data struct, with no logic of their own.
 * Several animation enums end in NUM_ANIMATIONS, whose value equals the count of real members
 * before it. Actions repeats names from ItemActions, QuestActions and StatusActions but with
 * different integer values.
 */
using System.Collections.Generic;

public enum ActionAnimation {
	INVALID = -1,
	StandTalk,
	HandsOnHips,
	SuccessArmspump,
	CelebrationJumping,
	Cellphone,
	Anguish,
	Exasperated,
	StandListen,
	StandLeanRailing,
	Packing,
	Observe,
	StandListen2,
	SurpriseReaction,
	SadReaction,
	StandTalk2,
	Interact,
	Idle,
	StandTalk3,
	StandCopier,
	StandTexting,
	BookShelf,
	Kneeling,
	/// <summary>
	/// Equals 22, the count of real animations, because INVALID is -1 and StandTalk starts at 0;
	/// new members must go above it or the count is wrong.
	/// </summary>
	NUM_ANIMATIONS,
}

/// <summary>
/// Integer values differ from the same names in the smaller enums: GiveItem is 1 here, so a plain
/// cast to ItemActions gives RemoveItem; convert by name.
/// </summary>
public enum Actions {
	None,
	GiveItem,
	RemoveItem,
	StartObjective,
	FinishObjective,
	CheckItem,
	CheckObjective,
	CheckBias,
	CheckIfAlreadySpokenTo,
	CheckFailState,
	CheckTestSubjectLevel,
}

public enum AnimationSet {
	Default,
	Sit,
	NickSit,
	GameOver,
}

public enum AnimationWeightParameters {
	IdleAction,
	CustomAnimation,
}

public enum BiasEventNodeType {
	None,
	Start,
	End,
}

public enum BiasExampleState {
	None,
	Encountered,
}

public enum BiasIncidentResult {
	IGNORED,
	INCORRECT,
	CORRECT,
}

public enum BiasType {
	AntiBias,
	Bias,
}

public enum BossBattleType {
	Bias,
	Item,
	Card,
}

/// <summary>
/// Overloads by arity give delegates for zero to three arguments of any types.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public enum CameraType {
	Dynamic,
	Static,
	FocusPoint,
}

public enum CharacterState {
	Idle,
	Custom,
	Walking,
	IdleAction,
	LookingAt,
}

public enum CharacterStateAnimation {
	Walking,
	Custom,
	IdleAction,
}

public enum ConversationType {
	Dialogue,
	Cutscene,
}

public enum CursorType {
	None = -1,
	Pointer,
	Clickable,
	ClickableQuest,
	Button,
	Text,
	Examinable,
}

public struct DirectoryHierarchy {
	public int ID;
	public string Name;
	public bool Open;
	public List<string> Files;
	public List<KeyValuePair<int, string>> Directories;
	public string DirPath;
}

public enum IdleActionAnimation {
	HandsOnHips,
	StandListen,
	StandListen2,
	ShiftWeight,
	StandListen3,
	NUM_ANIMATIONS,
}

public enum ItemActions {
	GiveItem,
	RemoveItem,
}

public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

public enum NickSitActionAnimation {
	SitTalk,
	NicholasSitTurn,
	NUM_ANIMATIONS,
}

public enum NodeTypeSelection {
	None,
	Start,
	Continue,
}

public enum NotificationPosition {
	TOP_LEFT,
	TOP_MIDDLE,
	TOP_RIGHT,
}

/// <summary>
/// None is last (3), so a default ObjectiveState is NotStarted, not None.
/// </summary>
[System.Serializable]
public enum ObjectiveState {
	NotStarted,
	Started,
	Complete,
	None,
}

public enum PegType {
	InPeg,
	OutPeg,
}

public enum PropActionAnimaton {
	ChairTurn,
	PictureFall,
	BookOpen,
	NUM_ANIMATIONS,
}

public enum QuestActions {
	StartObjective,
	FinishObjective,
}

/// <summary>
/// Likewise the default QuestState is Locked (0), while None is 4.
/// </summary>
[System.Serializable]
public enum QuestState {
	Locked,
	NotStarted,
	Started,
	Complete,
	None,
}

public enum QuestVis {
	Open,
	Secret,
	Hidden,
}

public enum RequirementOptions {
	None,
	HaveItem,
	NotHaveItem,
	CompletedObjective,
	NotStartedObjective,
	StartedObjective,
	NotCompletedObjective,
}

public enum SitActionAnimation {
	SitTalk,
	SitType,
	SitListen,
	SitListen2,
	SitIdle,
	SitLibrary,
	SitLibrary2,
	SitCouch,
	SitCouch2,
	SitRead,
	SitRead2,
	SitWritingPaper,
	/// <summary>
	/// Twelve sit animations come before this member, so it equals 12.
	/// </summary>
	NUM_ANIMATIONS,
}

public enum StateManagerSaveStates {
	SpokenTo,
	TriggerEnterCount,
	TriggerExitCount,
	ImportantQuestObject,
}

public enum StatusActions {
	CheckItem,
	CheckObjective,
	CheckBias,
	CheckIfAlreadySpokenTo,
	CheckFailState,
}
