/*
 * Event at data version 1 whose data object pairs the character name with the conversation name
 * for a conversation that ended, passed with the given context.
 */
using UnityEngine;
using RData.Contexts;

namespace RData.Events {
	public class RDataEventConversationEnd : RDataEvent<RDataEventConversationEnd.EventConversationEndData> {
		public override int EventDataVersion { get { return 1; } }

		public RDataEventConversationEnd(string characterName, string conversationName, RDataBaseContext gameObjectContext) : base(new EventConversationEndData()
		{ CharacterName = characterName, ConversationName = conversationName}, gameObjectContext) { }

		public class EventConversationEndData {
			public string CharacterName;
			public string ConversationName;
		}
	}
}
