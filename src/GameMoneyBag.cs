/*
 * Money bag that also shows a label sprite chosen by UpdateLabel: DOG and CAT get their own
 * sprites, and any other label falls back to the dollar sprite.
 */
using UnityEngine;
using Mivera;

public class GameMoneyBag : GameMoney
{
	[SerializeField]
	protected SpriteRenderer _lblRdr;
	[Space(10f)]
	[SerializeField]
	protected Sprite _dollerSpr;
	[SerializeField]
	protected Sprite _dogSpr;
	[SerializeField]
	protected Sprite _catSpr;

	protected MoneyBagLabel _label;

	public void UpdateLabel(MoneyBagLabel label)
	{
		_label = label;

		switch(_label)
		{
			case MoneyBagLabel.DOG:
				_lblRdr.sprite = _dogSpr;
				break;
			case MoneyBagLabel.CAT:
				_lblRdr.sprite = _catSpr;
				break;
			default:
				_lblRdr.sprite = _dollerSpr;
				break;
		}
	}
}
