/*
 * Looks up dialog objects by a substring of their names and shows or hides the matching quest
 * dialogs.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour
{
		public GameObject[] m_dialogs;
	public GameObject m_manager;
	public void ShowDialog(string name, Status status, int? param = 0)
	{
		for (int i = 0; i < this.m_dialogs.Length; i++) {
			if (this.m_dialogs [i].name.Contains ("Quest") && this.m_dialogs [i].name.Contains (name)) {
				// A dialog is shown for Renew, or for Show with a param other than 0; a null param
				// also counts as other than 0, and any other status hides it.
				this.m_dialogs [i].GetComponent<QuestDialogs> ().SetActive ((status == Status.Show && param != 0) || (status == Status.Renew));
			}
		}
	}
	public GameObject GetDialog(string name)
	{
		for (int i = 0; i < this.m_dialogs.Length; i++) 
		{
			if (this.m_dialogs [i].name.Contains (name))
				return this.m_dialogs [i];
		}
		return null;
	}
}
