/// <summary>
/// Implicit values: Small is 0, Normal is 1.
/// </summary>
public enum GK_PhotoSize { 
	GKPhotoSizeSmall,
	GKPhotoSizeNormal	
}


/// <summary>
/// Explicit values fix each response's integer, so reordering members keeps them.
/// </summary>
public enum GK_InviteRecipientResponse {
	Accepted        = 0,
	Declined        = 1,
	Failed          = 2,
	Incompatible    = 3, 
	UnableToConnect = 4,
	NoAnswer        = 5
}


public enum GK_PlayerConnectionState{
	Unknown,
	Connected,
	Disconnected
}

public enum GK_MatchType{
	/// <summary>
	/// TurnBased is pinned to 0; RealTime follows as 1.
	/// </summary>
	TurnBased = 0, 
	RealTime
}

public enum GK_MatchSendDataMode{
	RELIABLE, 
	UNRELIABLE
}


/// <summary>
/// TODAY 0, WEEK 1, ALL_TIME 2.
/// </summary>
public enum GK_TimeSpan {
	TODAY   = 0,
	WEEK    = 1,
	ALL_TIME = 2
	
}

public enum GK_CollectionType {
	FRIENDS,
	GLOBAL
}


/// <summary>
/// Unknown is 0, so default(GK_TurnBasedMatchStatus) reads as Unknown.
/// </summary>
public enum GK_TurnBasedMatchStatus{
	Unknown, // The match is in an unknown state.
	Open,    //The match is waiting for another player to join or is between turns.
	Ended,   // The match has ended.
	Matching // The match is waiting for automatch to find players.
}



/// <summary>
/// Unknown is 0, so an unset status reads as Unknown.
/// </summary>
public enum GK_TurnBasedParticipantStatus{
		Unknown,  // Player is in an unknown state.
		Invited,  // The player has been invited to join the match. If they are currentParticipant then they can take the next turn.
		Declined, // The player declined the match invitation.
		Matching, // The match is still waiting for the player to join (that is, they were automatched into the game but haven’t entered the match view controller yet).
		Active,   // The player is actively engaged in the match.
		Done      // The player has finished their turn with the match ongoing.
}
