using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// A plain serializable class, not a component. It groups widget references edited as one nested
/// block in the owning component's Inspector. Unassigned references stay null, so check each before
/// use.
/// </summary>
[Serializable]
public class sItemIcon
{
  public GameObject Self;                         //UI 

  public Button Button;                           //Button 
  public Text Name;                               //텍스트
  public Text Num;                                //아이템 숫자
  public Text StrengthenLv;                       //강화레벨 아이템전용
  public Image Icon;                              //아이콘 이미지
  public Image ColorLv;                           //카드등급 이미지
  public Image NewTip;                            //신규 표시
  public GameObject Select;                       //선택사항
  public Image MuitlImage;                        //합성, 선물전용
  public GameObject GetCard;                      //장착,획득 카드표시
  public Image Compare;                           //비교 이미지
  public GameObject Wearing;                      //장착중인지 표시
  public Text WearText;                           //몇번째칸에 넣을수있는지. 아이템,네임드 전용
  public Image StarLv;                            //별 이미지
  public Image Fate;                              //운명의 별자리

  public ImageAnimation EffectAnimation;          //소모 성향 아이템 던전별 이팩트
}
