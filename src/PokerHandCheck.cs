/*
 * Classifies a list of card ids as the best poker hand found, where each id's rank is id / 4 and
 * its suit is id % 4. Check runs every detector and returns the first match in strength order as a
 * PokerHand holding the matching ids. It returns null when nothing matches. Several detectors sort
 * the caller's list in place, so the list comes back sorted.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result of Check: the hand type and the ids that make it up.
/// </summary>
public class PokerHand
{
    public PokerHandCheck.Type type;
    public List<int> lstCardId = new List<int>();

    public PokerHand(PokerHandCheck.Type type, List<int> lstCardId)
    {
        this.type = type;
        // The ids are copied, so later sorting of the source list does not change the stored hand.
        this.lstCardId.Clear();
        this.lstCardId.AddRange(lstCardId);
    }
}

public class PokerHandCheck
{
    public enum Type
    {
        RoyalFlush,
        FlushStraight,
        FourOfAKind,
        FullHouse,
        Flush,
        Straight,
        ThreeOfAKind,
        TwoPair,
        Pair,
    }

    /// <summary>
    /// Returns an empty string for any value without a case.
    /// </summary>
    public static string GetNameFromType(Type type, bool toUpper = false)
    {
        string nameHand = "";
        switch(type)
        {
            case Type.RoyalFlush:   nameHand = "Royal Flush (Jackpot)";  break;
            case Type.FlushStraight:    nameHand = "Flush Straight"; break;
            case Type.FourOfAKind:  nameHand = "Four Of A Kind";   break;
            case Type.FullHouse:    nameHand = "Full House";    break;
            case Type.Flush:    nameHand = "Flush"; break;
            case Type.Straight: nameHand = "Straight";  break;
            case Type.ThreeOfAKind: nameHand = "Three Of A Kind"; break;
            case Type.TwoPair:  nameHand = "Two Pair";  break;
            case Type.Pair: nameHand = "Pair";  break;
        }
        if(toUpper)
        {
            return nameHand.ToUpper();
        }
        return nameHand;
    }

    // Kiểm tra;
    public static PokerHand Check(List<int> lstCardId)
    {
        List<int> _straight = CheckStraight(lstCardId);
        // The second detector is tried only when the first fails: ranks 0–4 fail the first, which
        // lifts rank 0 to 13, but pass the second, which keeps rank 0 lowest.
        if(_straight.Count <= 0)
        {
            _straight = CheckStraight2(lstCardId);
        }
        List<int> _flush = CheckFlush(lstCardId);
        List<int> _four = CheckFourOfAKind(lstCardId);
        List<int> _fullHouse = CheckFullHouse(lstCardId);
        List<int> _threeOfAKind = CheckThreeOfAKind(lstCardId);
        List<int> _twoPair = CheckTwoPair(lstCardId);
        List<int> _onePair = CheckOnePair(lstCardId);

        // Results are tested strongest first, in enum order, so the first non-empty list decides
        // the type.
        if(_straight.Count > 0 && _flush.Count > 0)
        {
            bool min = false, max = false;
            for(int i = 0; i < lstCardId.Count; i++)
            {
                // A straight holding both rank 0 and rank 12 can only be the run through 12 to 0,
                // such as ranks 9–12 with 0, and it is reported as RoyalFlush.
                if(lstCardId[i] / 4 == 0)
                {
                    min = true;
                }
                if (lstCardId[i] / 4 == 12)
                {
                    max = true;
                }
            }
            if (min & max)
            {
                return new PokerHand(Type.RoyalFlush, _straight);
            }
            else
            {
                return new PokerHand(Type.FlushStraight, _straight);
            }
        }
        if(_four.Count > 0)
        {
            return new PokerHand(Type.FourOfAKind, _four);
        }
        if(_fullHouse.Count > 0)
        {
            return new PokerHand(Type.FullHouse, _fullHouse);
        }
        if (_flush.Count > 0)
        {
            return new PokerHand(Type.Flush, _flush);
        }
        if (_straight.Count > 0)
        {
            return new PokerHand(Type.Straight, _straight);
        }
        if (_threeOfAKind.Count > 0)
        {
            return new PokerHand(Type.ThreeOfAKind, _threeOfAKind);
        }
        if (_twoPair.Count > 0)
        {
            return new PokerHand(Type.TwoPair, _twoPair);
        }
        if (_onePair.Count > 0)
        {
            return new PokerHand(Type.Pair, _onePair);
        }

        // Null means not even one pair was found, so callers must handle a missing hand.
        return null;
    }

    /// <summary>
    /// Kiểm tra sảnh (có tính số A10JQKA)
    /// </summary>
    static List<int> CheckStraight(List<int> lstCardId)
    {

        // At least five ids are needed, and every neighbour in sorted order must be exactly one
        // rank apart, so any repeated rank or any gap fails.
        if (lstCardId.Count < 5)
        {
            return new List<int>();
        }

        List<int> lst = new List<int>();
        foreach (var id in lstCardId)
        {
            int _id = id;
            if (_id < 4)
            {
                // Rank 0 is lifted above rank 12: id 2 becomes 54, which is rank 13.
                _id += 52;
            }
            lst.Add(_id);
        }

        lst.Sort();

        bool isStraight = true;
        int lastId = lst[0];
        for (int i = 1; i < lst.Count; i++)
        {
            int curId = lst[i];
            if (curId / 4 - lastId / 4 != 1)
            {
                isStraight = false;
                break;
            }
            lastId = curId;
        }

        // The caller's own list is returned in its original order, not the shifted copy.
        return isStraight ? lstCardId : new List<int>();
    }

    /// <summary>
    /// Kiểm tra sảnh (không tính A10JQKA)
    /// </summary>
    static List<int> CheckStraight2(List<int> lstCardId)
    {
        // Same run test with rank 0 kept lowest, but this version sorts the caller's list in
        // place.
        if (lstCardId.Count < 5)
        {
            return new List<int>();
        }

        lstCardId.Sort();

        bool isStraight = true;
        int lastId = lstCardId[0];
        for (int i = 1; i < lstCardId.Count; i++)
        {
            int curId = lstCardId[i];

            if (curId / 4 - lastId / 4 != 1)
            {
                isStraight = false;
                break;
            }
            lastId = curId;
        }

        return isStraight ? lstCardId : new List<int>();
    }

    /// <summary>
    /// Kiểm tra thùng
    /// </summary>
    static List<int> CheckFlush(List<int> lstCardId)
    {
        if (lstCardId.Count < 5)
        {
            return new List<int>();
        }

        // Each card must match its neighbour's suit, so all the cards share one suit; five or more
        // ids are needed.
        bool isFlush = true;
        int lastId = lstCardId[0];
        for (int i = 1; i < lstCardId.Count; i++)
        {
            int curId = lstCardId[i];

            if (curId % 4 != lastId % 4)
            {
                isFlush = false;
                break;
            }
            lastId = curId;
        }
        return isFlush ? lstCardId : new List<int>();
    }

    /// <summary>
    /// Kiểm tra tứ quý
    /// </summary>
    static List<int> CheckFourOfAKind(List<int> lstCardId)
    {
        if (lstCardId.Count < 5)
        {
            return new List<int>();
        }

        // Only the first five sorted ids are examined: ids 8–11 with 20 have ranks 2,2,2,2,5 and
        // match at indices 0–3, while ids 3 and 8–11 match at 1–4.
        lstCardId.Sort();

        int first = lstCardId[0];
        int fourth = lstCardId[3];
        int second = lstCardId[1];
        int fifth = lstCardId[4];
        
        if (first / 4 == fourth / 4)
        {
            return lstCardId.GetRange(0, 4);
        }
        else if (second / 4 == fifth / 4)
        {
            return lstCardId.GetRange(1, 4);
        }

        return new List<int>();
    }

    /// <summary>
    /// Kiểm tra cù lũ
    /// </summary>
    static List<int> CheckFullHouse(List<int> lstCardId)
    {
        if (lstCardId.Count < 5)
        {
            return new List<int>();
        }

        lstCardId.Sort();

        int first = lstCardId[0];
        int second = lstCardId[1];
        int third = lstCardId[2];
        int fourth = lstCardId[3];
        int fifth = lstCardId[4];

        bool isFullHouse = false;
        // The sorted ranks of the first five must form 3+2 or 2+3: ranks 4,4,4,7,7 pass the first
        // test and 4,4,7,7,7 pass the second.
        if (first / 4 == third / 4 && fourth / 4 == fifth / 4)
        {
            isFullHouse = true;
        }
        else if (third / 4 == fifth / 4 && first / 4 == second / 4)
        {
            isFullHouse = true;
        }

        return isFullHouse ? lstCardId : new List<int>();
    }

    /// <summary>
    /// Kiểm tra sám
    /// </summary>
    static List<int> CheckThreeOfAKind(List<int> lstCardId)
    {
        if (lstCardId.Count < 5)
        {
            return new List<int>();
        }

        lstCardId.Sort();

        int first = lstCardId[0];
        int second = lstCardId[1];
        int third = lstCardId[2];
        int fourth = lstCardId[3];
        int fifth = lstCardId[4];
        
        // The windows 0–2, 2–4 and 1–3 cover every place a triple can sit among five sorted ids; a
        // four of a kind also matches, and Check resolves this by testing four first.
        if (first / 4 == third / 4)
        {
            return lstCardId.GetRange(0, 3);
        }
        else if (third / 4 == fifth / 4)
        {
            return lstCardId.GetRange(2, 3);
        }
        else if (second / 4 == fourth / 4)
        {
            return lstCardId.GetRange(1, 3);
        }

        return new List<int>();
    }

    /// <summary>
    /// Kiểm tra hai đôi
    /// </summary>
    static List<int> CheckTwoPair(List<int> lstCardId)
    {
        // No length check is made here: an empty or one-card list skips the loop and returns
        // empty. The caller's list is sorted in place.
        lstCardId.Sort();
        int countInSequen = 0;
        int countInSequen2 = 0;
        bool isCover = false;

        List<int> lstPair = new List<int>();
        // For ranks 2,2,5,7,7, the first match sets countInSequen to 1, the change from 2 to 5
        // sets isCover, and 7,7 sets countInSequen2 to 1, so four ids are returned.
        for (int i = 0; i < lstCardId.Count - 1; i++)
        {
            int first = lstCardId[i];
            int second = lstCardId[i + 1];
            if (first / 4 == second / 4)
            {
                // nếu đôi thứ nhất chưa lấp
                if (!isCover)
                {
                    countInSequen++;
                    lstPair.Add(first);
                    lstPair.Add(second);
                }
                // đôi thứ nhất đã lấp
                else
                {
                    countInSequen2++;
                    lstPair.Add(first);
                    lstPair.Add(second);
                }
            }
            else
            {
                // chỉ lấp đôi thứ nhất nếu 1 trong hai bộ đôi đã được tìm thấy (countInSequen > 0)
                // khi đôi 1 và đôi 2 âu nhau thì đôi 2 sẽ lọt sang nhánh này
                // nên dòng if (countInSequen > 0) là bắt buộc
                if(countInSequen > 0)
                    isCover = true;
            }
        }

        // chỉ trả về chỉ trả về chính xác 2 bộ đôi
        if (countInSequen == 1 && countInSequen2 == 1)
        {
            // A triple adds two adjacent matches, so ranks 3,3,3,6,6 give countInSequen 2 and are
            // rejected; a third pair pushes countInSequen2 to 2 and also fails.
            return lstPair;
        }

        return new List<int>();
    }

    /// <summary>
    /// Kiểm tra một đôi
    /// </summary>
    static List<int> CheckOnePair(List<int> lstCardId)
    {
        // The caller's list is sorted in place, and an empty list skips the loop and returns
        // empty.
        lstCardId.Sort();
        int countInSequen = 0;
        bool isCover = false;

        List<int> lstPair = new List<int>();
        for (int i = 0; i < lstCardId.Count - 1; i++)
        {
            int first = lstCardId[i];
            int second = lstCardId[i + 1];
            if (first / 4 == second / 4)
            {
                // nếu đôi thứ nhất chưa lấp
                if (!isCover)
                {
                    countInSequen++;
                    lstPair.Add(first);
                    lstPair.Add(second);
                }
            }
            else
            {
                // chỉ lấp đôi thứ nhất nếu 1 trong hai bộ đôi đã được tìm thấy (countInSequen > 0)
                // khi đôi 1 và đôi 2 âu nhau thì đôi 2 sẽ lọt sang nhánh này
                // nên dòng if (countInSequen > 0) là bắt buộc
                if(countInSequen > 0)
                    isCover = true;
            }
        }

        // Only matches before the first rank change after a pair count: ranks 3,3,5,8,8 return
        // just the two rank-3 ids, while ranks 3,3,3 give a count of 2 and return empty.
        if (countInSequen == 1)
        {
            return lstPair;
        }

        return new List<int>();
    }

}
