/*
 * Base undo record whose UndoMove yields once and does nothing and whose ToCardMoveData returns
 * null, until a subclass overrides them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardGameFramework
{
    [System.Serializable]
    public class CardMove
    {
        public virtual IEnumerator UndoMove()
        {
            yield return null;
        }

        public virtual CardMoveData ToCardMoveData()
        {
            return null;
        }
    }
}
