/*
 * Keeps a one-step undo record for Solitaire card moves. Regist replaces the single stored
 * CardSet, so only the latest move can be undone. Count goes up on each registration and down on
 * each undo. Undo sends every card in the set back to its original collection, handling the
 * collection types differently, and then clears the record. Initialize resets the record and
 * counters.
 */
using UnityEngine;
[System.Serializable]
public class History
{
  [System.Serializable]
  public class CardSet
  {
    public Card[] Card;
    public CardCollection OriginCardCollection;
    public CardCollection CardCollection;
    public int Loop;
    public Vector3 Position;

    public bool IsPreviousFace;
  }
    public System.Action OnRegisted;

  /// <summary>
  /// Holds at most one move. Regist overwrites it, and Undo and Initialize set it to null.
  /// </summary>
  public CardSet mHistories = new CardSet();

  public bool CanUndo { get { return ( null != mHistories ); } }

  public bool AutoDealtCancel;

  public int Count;

  public void Regist( Card[] card, CardCollection cardCollection )
  {
    // An empty array is ignored. Card 0 supplies the original position and source group, and the
    // face state of its previous sibling is recorded so Undo can flip that sibling back.
    if ( card.Length > 0 )
    {
      CardSet cardSet = new CardSet();
      cardSet.Card = card;
      cardSet.Position = card[0].OringinPosition;
      cardSet.OriginCardCollection = card[0].CardsGroup;
      cardSet.CardCollection = cardCollection;
      if ( card[0].PreviewSibilng != null )
      {
        cardSet.IsPreviousFace = card[0].PreviewSibilng.IsFace;
      }

      mHistories = cardSet;
      Count++;
    }
  }

  public void Initialize()
  {
    Count = 0;
    mHistories = null;
    AutoDealtCancel = false;
  }

  public void Undo()
  {
    CardSet item = mHistories;
    if ( item != null )
    {
      for ( int i = 0; i < item.Card.Length; i++ )
      {
        Card card = item.Card[i];
        if ( item.OriginCardCollection.Type == CollectionType.Field )
        {
          // Field cards are pulled 250 units toward the camera so they draw above the other cards
          // while moving back.
          Vector3 position = card.transform.position;
          position.z -= 250;
          card.transform.position = position;
          // Only card 0 is passed to Add.
          if ( 0 == i ) item.OriginCardCollection.Add( card, true, true, true, true, true );
          // With no previous sibling the card goes to the collection's position. Otherwise card 0
          // goes to the stored position and flips its sibling face down if that sibling was face
          // down before.
          if ( card.PreviewSibilng == null ) card.Goto( item.OriginCardCollection.transform.position, true, true );
          else if ( 0 == i )
          {
            if ( !item.IsPreviousFace ) card.PreviewSibilng.ShowBack();
            card.Goto( item.Position, true, true );
          }
          else card.Goto( item.Position + ( ( CardGenerator.CardSpace + Vector3.back * 2 ) * i ), true, true );
        }
        else if ( item.OriginCardCollection.Type == CollectionType.SeedFace )
        {
          Vector3 position = card.transform.position;
          position.z -= 50;
          card.transform.position = position;
          // SeedFace cards come forward 50 units and use the only Add call here with false as the
          // third argument.
          item.OriginCardCollection.Add( card, true, false, true, true, true );
        }
        else if ( CollectionType.Seed == item.OriginCardCollection.Type )
        {
          Vector3 position = card.transform.position;
          position.z -= 50;
          card.transform.position = position;
          item.OriginCardCollection.Add( card, true, true, true, true, true );
        }
        else
        {
          item.OriginCardCollection.Add( card, true, true, true, true, true );
        }
      }

      // Clearing the record makes a second Undo do nothing until a new move is registered.
      mHistories = null;
      Count--;
    }
  }
}
