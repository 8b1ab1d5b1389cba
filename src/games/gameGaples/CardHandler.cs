/*
 * Keeps a tile table and the local player's hand in sync with strings of one-character tile codes.
 * cardCreate builds the 28-tile set once, and cardCodeToCard turns codes back into tile objects
 * through cardLists. cardRefresh rebuilds or extends the table from a chain string: the first tile
 * goes to the center, and cardPut copies each later tile onto one of the game's two target
 * helpers, after which the game updates those helpers for the next placement. Hand strings go
 * through cardHeldUpdateCard and are laid out by cardHeldRender. highlightMatched then enables
 * only the hand tiles that fit an open end and tells the game whether the player can move.
 */
using UnityEngine;
using System.Collections.Generic;
using games.gameJong;
using System;
using objs;
using UnityEngine.UI;

namespace games.gameGaples
{
    public class CardHandler : MonoBehaviour
    {
        /// <summary>
        /// Parent of every tile on the table; cardContainerReset empties it before a full rebuild.
        /// </summary>
        public Transform CardDeskContainer;
        public Transform CardHeldContainer;
        /// <summary>
        /// Instantiated once per tile by cardCreate, and again for every copy that cardPut lays on
        /// the table.
        /// </summary>
        public Transform cardPrefab;
        public Transform cardHolder;
        public Transform cardBackPrefab;
        public int offset;
        /// <summary>
        /// One code per tile, read in creation order by cardCreate, so it needs at least 28
        /// entries.
        /// </summary>
        public List<string> codes { get; set; }
        /// <summary>
        /// The full tile set, searched by code whenever codes are turned back into tiles or names.
        /// </summary>
        public List<Transform> cardLists { get; set; }
        private Game game;
        public Transform[] test_transform = new Transform[4];

        void Start()
        {
            // Game must sit on the same GameObject, and the methods that read game need Start to
            // have run first.
            game = transform.gameObject.GetComponent<Game>();
        }

        // Update is called once per frame
        void Update()
        {

        }


        public void clearCardDeskContainer()
        {
            // Destroy only takes effect at the end of the frame, so each child is unparented
            // first; otherwise childCount would never fall and the loop would not end.
            while (CardDeskContainer.childCount > 0)
            {

                Transform childTransform = this.CardDeskContainer.GetChild(0);
                childTransform.SetParent(null);
                Destroy(childTransform.gameObject);
            }
        }

        public void cardHeldRender(List<Transform> cardTrans)
        {
            int WIDTH = 1250, disp;

            // Walks backwards because each SetParent(null) takes the child out of the container
            // and shifts later indices. Children here are only deactivated and detached, not
            // destroyed.
            for (int i = CardHeldContainer.childCount - 1; i >= 0; i--)
            {
                CardHeldContainer.GetChild(i).gameObject.SetActive(false);
                CardHeldContainer.GetChild(i).SetParent(null);

                

            }

            // The cards to show are detached too, so the loop below re-adds them in list order.
            foreach(Transform each in cardTrans)
            {
                each.SetParent(null);
            }

            
            // The width is shared among the cards, with the gap capped at 110; an empty list
            // divides by 1 instead.
            disp = WIDTH / (cardTrans.Count == 0 ? 1 : cardTrans.Count);

            if (disp > 110)
            {
                disp = 110;
            }
            // Centers the row on 625: with 7 cards, disp = 1250 / 7 = 178, capped to 110, and
            // init_pos = 625 - 3 * 110 = 295, so cards sit from 295 to 955. Integer division of
            // the count puts an even row half a slot right of center, e.g. 8 cards start at 185.
            int init_pos = (WIDTH / 2) - (cardTrans.Count / 2) * disp;

            //init cards
            for (int i = 0; i < cardTrans.Count; i++)
            {
                Transform trans = cardTrans[i];
                trans.gameObject.SetActive(true);
                // Reparenting comes before the local position and scale are written, so those
                // values are relative to CardHeldContainer.
                trans.SetParent(CardHeldContainer, false);
                trans.localPosition = new Vector3(i * disp + init_pos, 0, 0);
                trans.localScale = new Vector3(200, 200, 200);
            }

            // Hides any card whose x falls outside 0 to WIDTH. With the spacing above, 12 cards
            // give disp 104 and positions from 1 to 1145, so all stay visible.
            foreach (Transform trans in cardTrans)
            {
                trans.gameObject.SetActive(true);
                if (trans.localPosition.x < 0)
                {
                    trans.gameObject.SetActive(false);
                }
                else if (trans.transform.localPosition.x >= WIDTH)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Hides the seat's card image and blanks its count text.
        /// </summary>
        public void resetCardInhand(Seat seat)
        {
          
            seat.card_img.gameObject.SetActive(false);
            seat.card_txt.text = string.Empty;
        }
        /// <summary>
        /// Shows the seat's card image and writes count as its text.
        /// </summary>
        public void cardLeftDraw(Seat seat, int count, int id)
        {
            seat.card_img.gameObject.SetActive(true);
            seat.card_txt.text = string.Empty + count;
        }

        /// <summary>
        /// Ignores null or empty data. Quick mode tries to apply only the change at one end of the
        /// table, falling back to a full rebuild.
        /// </summary>
        public void cardRefresh(string data, bool quick)
        {
            if (data == null) return;
            if (data == string.Empty) return;

            if (quick)
                cardRefreshQuickMode(data);
            else
                cardRefreshNormal(data);
        }

        public void highlightMatched()
        {
            Card userCard;

            // Every hand tile starts enabled, so with no center card, as on an empty table, all of
            // them stay playable.
            foreach (Transform card in Main.getInst().player.cards)
            {
                userCard = card.GetComponent<Card>();
                userCard.mouseEnabled = true;
            }
            if (game.centerCard == null)
            {
                return;
            }
            int playableCount = 0;
            foreach (Transform card in Main.getInst().player.cards)
            {
                userCard = card.GetComponent<Card>();

                // Each tile is checked against every helper in turn. A miss disables it and shows
                // its overlay, but a later hit re-enables it and breaks, so the tile ends up
                // enabled exactly when getCardPart finds a part matching some helper's value.
                foreach (Transform x in game.targetHelperCards)
                {
                    TTargetCard targetCard = x.GetComponent<TTargetCard>();
                    if (userCard.getCardPart(targetCard.value) != null)
                    {
                        playableCount++;

                        cardHideOverlay(card);

                        userCard.mouseEnabled = true;
                        break;
                    }
                    else
                    {
                        cardRemoveListener(card);
                    }
                }
            }

            // canNotMove is true only when no hand tile fits.
            if (playableCount > 0)
            {
                game.canNotMove = false;
            }
            else
            {
                game.canNotMove = true;
            }
        }

        /// <summary>
        /// Joins the name of each character with '-', header characters included; a code with no
        /// tile adds an empty name. Data must not be empty, since the trim of the last dash would
        /// call Substring(0, -1).
        /// </summary>
        private string cardStrToCardName(string data)
        {
            string res = string.Empty;
            for (int i = 0; i < data.Length; i++)
            {
                res += cardCode2cardName(data.Substring(i, 1));
                res += "-";
            }

            return res.Substring(0, res.Length - 1);
        }

        private void cardRefreshQuickMode(string data)
        {

            if (data == string.Empty) return;
            if (data == null) return;

            // The first three characters are a header. The rest is the table chain, from the
            // helper-1 end to the helper-0 end.
            string cardData = data.Substring(3);

            if (cardData.Length == 0)
            {
                Util.inst.debugStackTrace("cardRefreshQuickMode: refresh card quick mode, no data", true);
                return;
            }

            //only have one card (first card)
            if (cardData.Length == 1)
            {
                // The tile from cardCodeToCard only serves as a source: cardPut copies it onto the
                // table, then it is destroyed.
                Card card = cardCodeToCard(cardData).GetComponent<Card>();
                card.tailOrHead = Card.CENTER;
                cardPut(true, card, game.targetHelperCards[0].GetComponent<TTargetCard>());
                Destroy(card.transform.gameObject);
                return;
            }
            else
            {
                // head and tail are the chain's two end tiles; card1 and card2 are the tiles now
                // held by helper 0 and helper 1.
                var tail = cardCodeToCard(cardData.Substring(cardData.Length - 1)).GetComponent<Card>();
                var head = cardCodeToCard(cardData.Substring(0, 1)).GetComponent<Card>();
                var card1 = game.targetHelperCards[0].GetComponent<TTargetCard>().card.GetComponent<Card>();
                var card2 = game.targetHelperCards[1].GetComponent<TTargetCard>().card.GetComponent<Card>();
                
                // Both ends unchanged means nothing was added, so it counts as a pass. A kept tail
                // with a new head means one tile was added at helper 1: if helper 0 holds C and
                // helper 1 holds A, chain DABC puts only D.
                if (tail.code == card1.code)
                {
                    if (head.code == card2.code)
                    {
                        Util.getInst().Log("cardRefreshQuickMode: card passes");
                        game.otherUserPass();
                    }
                    else
                    {
                        head.tailOrHead = Card.TAIL;
                        // If the new tile cannot be matched to that end, the table is redrawn from
                        // the whole string.
                        if (game.targetHelperMatchCardAndFlip(game.targetHelperCards[1].GetComponent<TTargetCard>(), head))
                        {
                            cardPut(false, head, game.targetHelperCards[1].GetComponent<TTargetCard>());
                            head.brightAnimate();
                        }
                        else
                        {
                            cardRefreshNormal(data);
                        }
                    }
                }
                else if (head.code == card2.code)
                {
                    // This case is already taken by the first branch, so it is logged as an error.
                    if (tail.code == card1.code)
                    {
                        Util.inst.debugStackTrace("cardRefreshQuickMode: wrong logic, pass should be taken already", true);
                        return;
                    }
                    else
                    {
                        tail.tailOrHead = Card.HEAD;
                        if (game.targetHelperMatchCardAndFlip(game.targetHelperCards[0].GetComponent<TTargetCard>(), tail))
                        {
                            cardPut(false, tail, game.targetHelperCards[0].GetComponent<TTargetCard>());
                            tail.brightAnimate();
                        }
                        else
                        {
                            cardRefreshNormal(data);
                        }
                    }
                }
                else
                {
                    // Both ends differ from the table, so the whole chain is redrawn.
                    cardRefreshNormal(data);
                }

                // cardPut places copies of its own: the end tiles made above for the comparison go,
                // whichever branch ran.
                Destroy(head.gameObject);
                Destroy(tail.gameObject);
                return;
            }
        }

        /// <summary>
        /// Clears the table and reinitializes the helpers. It then puts the tile named by the third
        /// character in the center and grows the chain outward from it on both sides.
        /// </summary>
        private void cardRefreshNormal(string data)
        {
            string id = string.Empty;
            string chain = string.Empty;
            string headData = string.Empty;
            string headCode = string.Empty;
            string tailCode = string.Empty;
            string tailData = string.Empty;
            Card card = null;
            int firstIdx, c;

            Util.getInst().Log("cardRefreshNormal, data: " + data);
            Util.getInst().Log("cardRefreshNormal, card: " + cardStrToCardName(data));

            cardContainerReset();

            game.targetHelperCardInit();

            // Data needs at least three characters, and its third must also occur in the chain;
            // IndexOf returning -1 would make the head Substring throw.
            id = data.Substring(2, 1);
            card = cardCodeToCard(id).GetComponent<Card>();
            cardPut(true, card, game.targetHelperCards[0].GetComponent<TTargetCard>());

            Util.getInst().Log("card refresh normal: put first card finished, first card: " + card.name);
            Destroy(card.gameObject);

            chain = data.Substring(3);
            // With C as the third character and chain ABCDE, firstIdx = 2, headData = AB and
            // tailData = DE.
            firstIdx = chain.IndexOf(id);
            tailData = chain.Substring(firstIdx + 1);
            headData = chain.Substring(0, firstIdx);
            Util.getInst().Log("card refresh normal: put next card,  head data: " + headData + "/tail data: " + tailData);

            // Head tiles go outward from the center, so the loop runs backwards: B, then A, each
            // marked TAIL and matched against helper 1.
            for (c = headData.Length - 1; c >= 0; c--)
            {
                headCode = headData.Substring(c, 1);
                card = cardCodeToCard(headCode).GetComponent<Card>();
                card.tailOrHead = Card.TAIL;

                if (game.targetHelperMatchCardAndFlip(game.targetHelperCards[1].GetComponent<TTargetCard>(), card))
                {

                    cardPut(false, card, game.targetHelperCards[1].GetComponent<TTargetCard>());
                    Destroy(card.gameObject);

                }
                else
                {
                    Util.inst.debugStackTrace("could not put head card here", true);
                }
            }
            // Tail tiles run forward from the center: D, then E, each marked HEAD and matched
            // against helper 0.
            for (c = 0; c < tailData.Length; c++)
            {
                tailCode = tailData.Substring(c, 1);
                card = cardCodeToCard(tailCode).GetComponent<Card>();
                card.tailOrHead = Card.HEAD;
                if (game.targetHelperMatchCardAndFlip(game.targetHelperCards[0].GetComponent<TTargetCard>(), card))
                {

                    cardPut(false, card, game.targetHelperCards[0].GetComponent<TTargetCard>());
                    Destroy(card.gameObject);
                }
                else
                {
                    Util.inst.debugStackTrace("could not put tail card here", true);
                }
            }
        }

        /// <summary>
        /// Links the new tile to the tile the helper holds. It then copies the helper's local
        /// position, rotation, end marker and direction.
        /// </summary>
        public void cardSetPositionOnDesk(Card card, TTargetCard targetHelper)
        {
            targetHelper.card.GetComponent<Card>().addLink(card);

            card.transform.localPosition = new Vector3(targetHelper.transform.localPosition.x, targetHelper.transform.localPosition.y, 0);
            card.transform.localRotation = Quaternion.Euler(targetHelper.transform.localEulerAngles.x, targetHelper.transform.localEulerAngles.y, targetHelper.transform.localEulerAngles.z);

            card.transform.localScale = new Vector3(120, 120, 120);
            card.tailOrHead = targetHelper.tailOrHead;
            card.dir = targetHelper.dir;
            card.setViewAsBalak();
            card.flipSpecial();
            // Local values are written while the card is still unparented; SetParent with false
            // keeps them as local values under CardDeskContainer.
            card.transform.SetParent(CardDeskContainer, false);
        }

        public void cardHeldHideOverlay(List<Transform> cards)
        {
            for (int c = 0; c < cards.Count; c++)
            {
                Card card = cards[c].GetComponent<Card>();
                card.hideOverlay();
            }
        }

        /// <summary>
        /// Undoes cardRemoveListener for one tile.
        /// </summary>
        public void cardHideOverlay(Transform card)
        {
            card.GetComponent<Card>().hideOverlay();
            card.GetComponent<Card>().mouseEnabled = true;
        }

        /// <summary>
        /// Renames each hand tile after its code and enables mouse input; overlays are left as they
        /// are.
        /// </summary>
        public void cardHeldSetListener(List<Transform> cardTrans)
        {
            Util.getInst().Log("card held set listener, " + cardTrans.Count);
            for (int i = 0; i < cardTrans.Count; i++)
            {
                Card card = cardTrans[i].GetComponent<Card>();
                card.name = "Card: " + card.code;
                card.mouseEnabled = true;
            }
        }

        /// <summary>
        /// The passed card is only a source: a fresh copy is made from cardPrefab and filled by
        /// initFromOther, so callers destroy their own tile afterwards.
        /// </summary>
        public void cardPut(bool firstCard, Card card, TTargetCard targetCardHelper)
        {
            Card cardPrb = Instantiate(cardPrefab).GetComponent<Card>();

            cardPrb.initFromOther(card);
            cardPrb.tailOrHead = card.tailOrHead;
            cardPrb.gameObject.SetActive(true);

            // The first tile becomes game.centerCard at a fixed spot (197, 120), rotated 90
            // degrees about z, and the hand is redrawn. Later tiles take their place from the
            // helper.
            if (firstCard)
            {
                cardPrb.tailOrHead = Card.CENTER;
                cardPrb.transform.SetParent(CardDeskContainer, false);
                this.game.centerCard = cardPrb.transform;
                cardPrb.transform.localPosition = new Vector3(197, 120, 0);

                cardPrb.transform.localScale = new Vector3(120, 120, 120);

                game.centerCard.localRotation = Quaternion.Euler(0.0f, 0.0f, 90f);


                game.targetHelperUpdateForFirstCard();
                cardHeldRender(Main.getInst().player.cards);
            }
            else
            {
                cardSetPositionOnDesk(cardPrb, targetCardHelper);
                game.targetHelperUpdateForNextCard();
            }
        }

        public Transform cardCodeToCard(string code)
        {
            return Util.inst.cardCodeToCard(code, cardLists, cardPrefab, cardHolder);
        }

        /// <summary>
        /// Linear search of the tile set; an unknown code yields an empty string.
        /// </summary>
        public string cardCode2cardName(string code)
        {
            foreach (Transform trs in cardLists)
            {
                if (trs.GetComponent<Card>().code == code)
                {
                    return trs.GetComponent<Card>().name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds one tile for each pair i &lt;= j with values 0 to 6, 7 + 6 + ... + 1 = 28 in all,
        /// taking codes in that order. For example, i = 2 and j = 5 get the key "25". Tiles start
        /// inactive under cardHolder, and lists is appended to, not cleared.
        /// </summary>
        public void cardCreate(List<Transform> lists)
        {
            Transform cardTrans;
            Card card;
            string bmpName = string.Empty;
            int c = 0;

            for (int i = 0; i < 7; i++)
            {
                for (int j = i; j < 7; j++)
                {
                    bmpName = "27" + i + string.Empty + j;

                    cardTrans = Instantiate(cardPrefab);
                    card = cardTrans.GetComponent<Card>();
                    card.init(i + string.Empty + j, bmpName, i, j, codes[c]);

                    lists.Add(cardTrans);
                    cardTrans.transform.gameObject.SetActive(false);
                    cardTrans.transform.SetParent(cardHolder, false);
                    c++;
                }
            }
        }

        /// <summary>
        /// Disables input and shows the overlay on every listed tile; cardHeldSetListener or
        /// cardHideOverlay turns input back on.
        /// </summary>
        public void cardHeldRemoveListener(List<Transform> cards)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                Transform card = cards[i];
                card.GetComponent<Card>().mouseEnabled = false;
                card.GetComponent<Card>().showOverlay();
            }
        }

        public void cardRemoveListener(Transform card)
        {
            card.GetComponent<Card>().mouseEnabled = false;
            card.GetComponent<Card>().showOverlay();
        }

        public void cardHeldClearContainer()
        {
            // Unparenting before Destroy lets childCount fall at once, since Destroy only acts at
            // the end of the frame.
            while (CardHeldContainer.childCount > 0)
            {

                Transform childTransform = this.CardHeldContainer.GetChild(0);
                childTransform.SetParent(null);
                Destroy(childTransform.gameObject);
            }
        }

        public void cardHeldShowOverlay(List<Transform> cards)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                Transform card = cards[i];
                card.GetComponent<Card>().showOverlay();
            }
        }

        /// <summary>
        /// Replaces the hand: destroys the current hand tiles, then builds a new list with one tile
        /// per character of data. The tiles are not laid out here; cardHeldRender does that.
        /// </summary>
        public void cardHeldUpdateCard(string data)
        {
            if (data == string.Empty || data == null) return;

            if (Main.getInst().player.cards != null)
            {
                int removedCount = 0;
                while (Main.getInst().player.cards.Count > 0)
                {
                    Destroy(Main.getInst().player.cards[0].transform.gameObject);
                    Main.getInst().player.cards.RemoveAt(0);
                    removedCount++;

                    // Stops with an exception once more than 100 tiles have been removed in one
                    // call.
                    if (removedCount > 100)
                    {
                        throw new System.Exception();
                    }
                }
            }

            Main.getInst().player.cards = new List<Transform>();

            for (int i = 0; i < data.Length; i++)
            {
                Transform card = cardCodeToCard(data.Substring(i, 1));
                Main.getInst().player.cards.Add(card);
            }
        }

        /// <summary>
        /// Only the table is cleared; the hand container is left as it is.
        /// </summary>
        public void cardContainerReset()
        {
            clearCardDeskContainer();
        }
    }
}
