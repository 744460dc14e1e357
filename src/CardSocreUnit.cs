/*
 * Shows one card-score tier: the score it requires, a mark while the player's total is still below
 * it, and a line listing its attribute bonuses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyIails;

public class CardSocreUnit : UIBehaviour, IUnitSetup 
{
	[System.SerializableAttribute]
	public struct sCardSocreUnit
	{
		public GameObject	Mark;
		public Text			Text1;
		public Text			Text2;
    }
    [SerializeField] sCardSocreUnit mCardSocreUnit;

	public GameObject Unit
	{
		get
		{
			return this.gameObject;
		}
	}

	public void UpdateUnit(int count)
    {      
        // count is the tier index. A tier whose Socre is 0 or less leaves every widget as it was.
        sCardSocre sData = Singleton<GData>.Inst.GetCardSocre((int)count);

        if (sData.Socre > 0)
        {            
            mCardSocreUnit.Text1.text = sData.Socre.ToString();
            ushort socre = Singleton<CardSys>.Inst.Get_TotalSocre();
            // For example, a tier of 500 with a total of 480 shows the mark, and a total of 500
            // hides it.
            if (sData.Socre > socre)
            {
                mCardSocreUnit.Mark.SetActive(true);
            }
            else
            {
                mCardSocreUnit.Mark.SetActive(false);
            }
            var sb = string.Empty;
            for (int i = 0; i < sData.Attrs.Length; i++) 
            {
                var EffKind = sData.Attrs[i].Kind;
                var Value = sData.Attrs[i].Value;
                // Kinds of 0 or less are skipped. Each kept kind appends "name:value " with a
                // trailing space.
                if (EffKind > 0)
                {
                    var EffectName = GFunction.ItemEffect(EffKind);
                    sb = sb + EffectName + ":" + GFunction.GetItemEffectValueStr(EffKind, Value, false,1) + " ";
                }
            }            
            mCardSocreUnit.Text2.text = sb;

        }
    }
}
