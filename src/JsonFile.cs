/*
 * Serializable card list with lookups: one card by index, all cards of a stack, and the indices of
 * cards flagged is_once.
 */
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class JsonFile
{
		public List<CardDataStruct> cardList;

		public CardDataStruct FindTargetIndexCard(int _index)
		{
				// Find returns the first match, or the default value of CardDataStruct when no
				// card has this index.
				CardDataStruct targetCard = cardList.Find(x => x.index == _index);
				return targetCard;
		}

		public List<CardDataStruct> FindTargetStackCard(string _stack)
		{
				List<CardDataStruct> targetCardList = cardList.FindAll(x => x.Stack == _stack);
				return targetCardList;
		}

		public List<int> FindAllExistsOnceCard()
		{
				List<int> resultList = new List<int>();
				// Indices come back in list order; the result is an empty list when no card has
				// is_once set.
				List<CardDataStruct> targetCardList = cardList.FindAll(x => x.is_once == true);
				foreach (CardDataStruct targetStruct in targetCardList)
				{
						resultList.Add(targetStruct.index);
				}
				return resultList;
		}

		//		删除once标志的卡片
		void DeleteExistOnce(CardDataStruct targetCard)
		{
				// Cards without the flag are left in place; Remove deletes only the first element
				// equal to targetCard.
				if (targetCard.is_once)
				{
						cardList.Remove(targetCard);
				}
		}
}
