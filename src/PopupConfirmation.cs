/*
 * Confirmation popup for deleting a save or releasing a pet. Pop opens it without a closing delay,
 * stores the callback and picks the title and button terms from the Type name. Confirm runs the
 * callback and then closes, cancel only closes, and click-anywhere closing is turned off.
 */
using System;
using UnityEngine;
using TorsaRen.UI;
using I2.Loc;

public class PopupConfirmation : Popup
{
	public enum Type
	{
		DeleteSave, ReleasePet
	}

	private Action confirmCallback;

	[SerializeField]
	private SGButton confirm;

	[SerializeField]
	private SGButton cancel;

	[SerializeField]
	private Localize confirmLoc;

	protected override void Awake()
	{
		base.Awake();

		closableByAnyClick = false;
		cancel.Clicked += onClickCancel;
		confirm.Clicked += onClickConfirm;
	}

	private void onClickCancel(SGButton b)
	{
		close();
	}

	private void onClickConfirm(SGButton b)
	{
		confirmCallback();
		close();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		cancel.Clicked -= onClickCancel;
		confirm.Clicked -= onClickConfirm;
	}

	public void Pop(Type type, Action confirmCallback)
	{
		open(0f);
		this.confirmCallback = confirmCallback;
		// Built from the enum name, e.g. Type.DeleteSave gives "Interface/PopUp/ConfirmDeleteSave"
		// and "Interface/PopUp/ButtonDeleteSave".
		mainTitle.SetTerm("Interface/PopUp/Confirm" + type);
		confirmLoc.SetTerm("Interface/PopUp/Button" + type);
	}
}
