/// <summary>
/// Enumerations for the iOS native layer: Game Center matches and leaderboards, StoreKit
/// transactions, dialogs, pickers, the media player, plist values and social actions. Every member
/// has an explicit number, so each name keeps its integer even where members are listed out of
/// numeric order.
/// </summary>
public enum GK_CollectionType {
	/// <summary>
	/// FRIENDS is 0, so a GK_CollectionType that was never assigned means FRIENDS.
	/// </summary>
	GLOBAL = 1,
	FRIENDS = 0
}

public enum GK_InviteRecipientResponse {
	Accepted = 0,
	Declined = 1,
	Failed = 2,
	Incompatible = 3,
	UnableToConnect = 4,
	NoAnswer = 5
}

public enum GK_MatchSendDataMode {
	RELIABLE = 0,
	UNRELIABLE = 1
}

public enum GK_MatchType {
	TurnBased = 0,
	RealTime = 1
}

public enum GK_PhotoSize {
	GKPhotoSizeSmall = 0,
	GKPhotoSizeNormal = 1
}

public enum GK_PlayerConnectionState {
	Unknown = 0,
	Connected = 1,
	Disconnected = 2
}

public enum GK_TimeSpan {
	/// <summary>
	/// TODAY is 0 and is the default; ALL_TIME is the highest value.
	/// </summary>
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

public enum GK_TurnBasedMatchOutcome {
	None = 0,
	Quit = 1,
	Won = 2,
	Lost = 3,
	Tied = 4,
	TimeExpired = 5,
	First = 6,
	Second = 7,
	Third = 8,
	Fourth = 9
}

public enum GK_TurnBasedMatchStatus {
	Unknown = 0,
	Open = 1,
	Ended = 2,
	Matching = 3
}

public enum GK_TurnBasedParticipantStatus {
	Unknown = 0,
	Invited = 1,
	Declined = 2,
	Matching = 3,
	Active = 4,
	Done = 5
}

/// <summary>
/// Numbering starts at 1, so default(IOSDateTimePickerMode) is 0 and matches no named mode.
/// </summary>
public enum IOSDateTimePickerMode {
	Time = 1,
	Date = 2,
	DateAndTime = 3,
	CountdownTimer = 4
}

public enum IOSDialogResult {
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4
}

public enum IOSGalleryLoadImageFormat {
	PNG = 0,
	JPEG = 1
}

/// <summary>
/// The default 0 is SKErrorUnknown; the no-error case is SKErrorNone, which is 8.
/// </summary>
public enum IOSTransactionErrorCode {
	SKErrorUnknown = 0,
	SKErrorClientInvalid = 1,
	SKErrorPaymentCancelled = 2,
	SKErrorPaymentInvalid = 3,
	SKErrorPaymentNotAllowed = 4,
	SKErrorStoreProductNotAvailable = 5,
	SKErrorPaymentNoPurchasesToRestore = 6,
	SKErrorPaymentServiceNotInitialized = 7,
	SKErrorNone = 8
}

public enum ISD_PlistValueTypes {
	String = 0,
	Integer = 1,
	Float = 2,
	Boolean = 3,
	Array = 4,
	Dictionary = 5
}

/// <summary>
/// Yes is 0 and No is 1, the reverse of a bool converted to an int (true gives 1), so map by name
/// rather than casting.
/// </summary>
public enum ISN_Bool {
	Yes = 0,
	No = 1
}

public enum ISN_ImageSource {
	Library = 0,
	Album = 1,
	Camera = 2
}

public enum ISN_InAppType {
	Consumable = 0,
	NonConsumable = 1
}

public enum ISN_SoomlaAction {
	UPDATE_STATUS = 0,
	UPDATE_STORY = 1,
	UPLOAD_IMAGE = 2,
	GET_CONTACTS = 3,
	GET_FEED = 4
}

/// <summary>
/// Starts at 1, leaving 0 unnamed.
/// </summary>
public enum ISN_SoomlaEvent {
	STARTED = 1,
	FINISHED = 2,
	CANCELLED = 3,
	FAILED = 4
}

public enum ISN_SoomlaProvider {
	FACEBOOK = 0,
	FOURSQUARE = 1,
	GOOGLE = 2,
	LINKEDIN = 3,
	MYSPACE = 4,
	TWITTER = 5,
	YAHOO = 6,
	SALESFORCE = 7,
	YAMMER = 8,
	RUNKEEPER = 9,
	INSTAGRAM = 10,
	FLICKR = 11
}

/// <summary>
/// Purchased is 0, so a field of this type that was never assigned reads as Purchased.
/// </summary>
public enum InAppPurchaseState {
	Purchased = 0,
	Failed = 1,
	Deferred = 2,
	Restored = 3
}

public enum MP_MusicPlaybackState {
	Stopped = 0,
	Playing = 1,
	Paused = 2,
	MPMInterrupted = 3,
	SeekingForward = 4,
	SeekingBackward = 5
}

public enum MP_MusicRepeatMode {
	Default = 0,
	None = 1,
	One = 2,
	All = 3
}

public enum MP_MusicShuffleMode {
	Default = 0,
	Off = 1,
	Songs = 2,
	Albums = 3
}

public enum iAdGravity {
	TOP = 0,
	BOTTOM = 1
}
