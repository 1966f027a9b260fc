using System.Collections;
using UnityEngine;

/// <summary>
/// The arrow that shows a move: it starts on a card and moves to where the card can go.
/// </summary>
public class HintArrowBehaviour : MonoBehaviour
{
    /// <summary>
    /// The slots it points from and to; -1 for the stock, or before it moves.
    /// </summary>
    public int FromSlot = -1;
    public int ToSlot = -1;

    bool inMotion;

    public void Init(CardGamelogic logic, int slot, Transform from)
    {
        inMotion = false;
        FromSlot = slot;
        ToSlot = -1;
        transform.position = from.position;
    }

    public IEnumerator BeginHintMotion(int toSlot, Transform to, Vector3 offset)
    {
        ToSlot = toSlot;
        inMotion = true;
        Vector3 start = transform.position;
        Vector3 end = to.position + offset;
        yield return new WaitForSeconds(Constants.TUTARROW_CARD0_PAUSE);
        for (float t = 0; inMotion && t < Constants.TUTARROW_MOVETIME; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, end, t / Constants.TUTARROW_MOVETIME);
            yield return null;
        }
        if (inMotion)
        {
            transform.position = end;
            yield return new WaitForSeconds(Constants.TUTARROW_CARD1_PAUSE);
        }
        inMotion = false;
    }

    public void StopHintMotion()
    {
        inMotion = false;
    }
}
