/*
 * A pile of cards whose rules depend on Type: Seed keeps cards face down, SeedFace shows them,
 * Field holds descending runs of alternating tone, Stack builds a suit upward. Add takes a card
 * from its previous pile, adjusts the score and sibling links, records the move in the shared
 * history unless undoing, and places it at a depth set by the pile count. Remove turns up the new
 * top card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CardCollection : MonoBehaviour {

	public CardGenerator CardGenerator;
	
	public List<Card> Cards;
	
	public CollectionType Type;

	public void Awake() {
		Cards = new List<Card>();
	}

	public static void Initialize() {

	}
	
	/// <summary>
	/// indexOffset counts down from the top: 0 is the last card, 1 the one under it; past the
	/// bottom gives null.
	/// </summary>
	public Card Peek(int indexOffset = 0) {
		if(Cards.Count == 0 || Cards.Count - 1 - indexOffset < 0) {
			return null;
		}
		return Cards[Cards.Count - 1 - indexOffset];
	}
	
	public bool Add(Card card, bool isUndo = false, bool autoMove = true, bool withITween = true, bool callback = true, bool checkwin = true) {
		
		// Adding a card to the pile it already belongs to does nothing and returns false.
		if(Equals(card.CardsGroup)) {
			return false;
		}
		try { 
			if(Type == CollectionType.Seed) {
				if(!isUndo) {
					CardGenerator.History.Regist( new Card[] {card}, this );
				}
				CardCollection lPreGroup = card.CardsGroup;
				
				if(lPreGroup != null) {
					lPreGroup.Remove(card);
				}
					
				card.PreviewSibilng = null;
				card.NextSibilng = null;
				Cards.Add(card);
				card.CardsGroup = this;
				
				// Evaluated after Cards.Add, so Count is at least 1 and this always disables the
				// collider here.
				collider.enabled = Cards.Count == 0;
				
				card.transform.parent = transform;
				card.ShowBack();

				if(autoMove) {
					// Each card sits 2 units further back than the previous, e.g. the third card
					// at z offset -6.
					card.Goto(transform.position + Vector3.back * 2 * Cards.Count, withITween);
				}
				
			}
			else if(Type == CollectionType.SeedFace) {
				
				CardCollection lPreGroup = card.CardsGroup;

				if(lPreGroup != null) {
					if(lPreGroup.Type == CollectionType.Field) {
						// These subtract exactly what the matching moves from SeedFace into Field
						// or Stack add.
						CardGenerator.AddScore(-CardGenerator.SolitairaScroe.ToField, true);
					}else if(lPreGroup.Type == CollectionType.Stack) {
						CardGenerator.AddScore(-(CardGenerator.SolitairaScroe.ToStack + CardGenerator.SolitairaScroe.ToField), true);
					}
					card.CardsGroup.Remove(card);
				}
				
				card.PreviewSibilng = null;
				card.NextSibilng = null;
				Cards.Add(card);
				card.CardsGroup = this;
				card.transform.parent = transform;
				card.ShowFace();
				
				if(autoMove) {
					card.Goto(transform.position + Vector3.back * 2 * Cards.Count, withITween);
				}
			}
			else if(Type == CollectionType.Field) {
				// A field card carries every card chained after it, so the whole run goes into one
				// history entry.
				if(!isUndo) {
					var t = new List<Card>();
					t.Add(card);
					var lIteration = card;
					while(lIteration.NextSibilng != null) {
						t.Add(lIteration.NextSibilng);
						lIteration = lIteration.NextSibilng;
					}
					
					CardGenerator.History.Regist( t.ToArray(), this );
				}
				
				CardCollection lPreGroup = card.CardsGroup;
				
				if(lPreGroup != null) {
					if(lPreGroup.Type == CollectionType.SeedFace) {
						CardGenerator.AddScore(CardGenerator.SolitairaScroe.ToField, true);
					}else if(lPreGroup.Type == CollectionType.Stack) {
						CardGenerator.AddScore(-CardGenerator.SolitairaScroe.ToStack, true);
					}
					card.CardsGroup.Remove(card);
				}
				
				Card lPeekCard = Peek();
				if(lPeekCard != null && !lPeekCard.Equals(card)) {
					lPeekCard.NextSibilng = card;
					card.PreviewSibilng = lPeekCard;
				}else {
					card.PreviewSibilng = null;
				}
				Cards.Add(card);
				card.CardsGroup = this;
				card.transform.parent = transform;

				if(card.NextSibilng != null) {
					// Recurses with isUndo true, so the run is not recorded twice and only the
					// outer call's finally block fires OnRegisted.
					return Add(card.NextSibilng, true, autoMove, true, true, true);
				}
			}//Stacks
			else if(Type == CollectionType.Stack) {
				
				if(!isUndo) {
					CardGenerator.History.Regist( new Card[] { card }, this );
				}
				CardCollection lPreGroup = card.CardsGroup;
				if(lPreGroup != null) {
					if(lPreGroup.Type == CollectionType.Field) {
						CardGenerator.AddScore(CardGenerator.SolitairaScroe.ToStack, true);
					}else if(lPreGroup.Type == CollectionType.SeedFace) {
						CardGenerator.AddScore(CardGenerator.SolitairaScroe.ToStack + CardGenerator.SolitairaScroe.ToField, true);
					}
					card.CardsGroup.Remove(card);
				}
				
				// Stacks hold single cards, so the card is cut loose from the run it came from.
				if(card.PreviewSibilng != null) {
					card.PreviewSibilng.NextSibilng = null;
				}
				card.PreviewSibilng = null;
				card.NextSibilng = null;
				
				Cards.Add(card);
				card.CardsGroup = this;
				card.transform.parent = transform;
				card.ShowFace();

				if(autoMove) {
					card.Goto(transform.position + Vector3.back * Cards.Count * 2, withITween);
				}
				
				if(checkwin) {
					int i = 0;
					foreach(var lStack in CardGenerator.Stacks) {
						i += lStack.Cards.Count;
					}
					if(i == 52) {
						CardGenerator.OnVictory();
					}
				}
				
				return true;
			}
		}
		finally {
			// Runs for every return inside the try, but only for non-undo moves with callback set
			// and no auto-deal cancel.
			if(!isUndo && callback && !CardGenerator.History.AutoDealtCancel && CardGenerator.History.OnRegisted != null) {
				CardGenerator.History.OnRegisted();
			}
		}
		return true;
	}
	
	public void Remove(Card card) {
		if(card == null || !Cards.Contains(card))
			return;
		Cards.Remove(card);
		
		if(Type == CollectionType.Seed) {
			collider.enabled = Cards.Count == 0;
		}
		
		// The newly exposed top card loses its forward link; on a Field it turns face up, with a
		// flip sound only if it was face down.
		Card lPeekCard = Peek();
		if(lPeekCard != null) {
			if(Type == CollectionType.Field) {
				if(!lPeekCard.IsFace) {
					SoundController.PlaySE(SEClips.CARD_FLIP);
				}
				lPeekCard.ShowFace();
			}
			else if(Type == CollectionType.Seed) {
				lPeekCard.ShowBack();
			}
			lPeekCard.NextSibilng = null;
		}
	}
	
	public void Clear() {
		foreach(var lCard in Cards) {
			lCard.CardsGroup = null;
			lCard.PreviewSibilng = null;
			lCard.NextSibilng = null;
		}
		Cards.Clear();
	}
	
	/// <summary>
	/// Returns the card to attach to, the dropped card itself for an empty pile, or null: empty
	/// fields take 13, else one lower with the other tone; empty stacks take 1, else one higher in
	/// the same suit, never a card with a chained run.
	/// </summary>
	public Card CanAcceptCard(Card card) {
		Card lPearCard = Peek();
		
		if(Type == CollectionType.Field) {
			if(lPearCard == null) {
				if(card.Number == 13)
					return card;
			}
			else if(card.Number + 1 == lPearCard.Number && card.Tone != lPearCard.Tone) {
				return lPearCard;
			}
		}
		else if(Type == CollectionType.Stack) {
			if(card.NextSibilng != null) {
				return null;
			}
			
			if(lPearCard == null) {
				if(card.Number == 1)
					return card;
			}
			else if(card.Number - 1 == lPearCard.Number && card.Suit == lPearCard.Suit) {
				return lPearCard;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// The top showCount cards fan right 15 units apart; the rest stay at the origin. E.g.
	/// showCount 3: Cards[Count-1] at x+30, the next at x+15, then x+0.
	/// </summary>
	public void Reflash(int showCount) {
		for(int i = Cards.Count - 1; i >= 0; i--) {
			int pos = Cards.Count - 1 - i;
			Cards[i].transform.position += Vector3.back * 52;
			if( showCount > pos ) {
				Cards[i].Goto(transform.position + Vector3.right * 15 * (showCount - pos - 1) + Vector3.back * ( i + 2 ), true, false);
			}
			else {
				Cards[i].Goto(transform.position + Vector3.back * i, true, false);
			}
		}
	}
}
