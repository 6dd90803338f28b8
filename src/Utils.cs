using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Modal dialogs and small helpers shared by the scripts.
/// </summary>
public static class Utils
{
    /// <summary>
    /// The open dialogs; the last one is on top.
    /// </summary>
    public static List<GameObject> ModalDialogs = new List<GameObject>();

    // The dialog each shown dialog hid, so closing it brings that one back.
    private static Dictionary<GameObject, GameObject> HiddenDialogs = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Shows a dialog popping in to its scale after the delay. Unless OverPrevious is set, the
    /// dialog on top is hidden until this one closes; with it set, that one stays shown beneath.
    /// </summary>
    public static void ShowDialog(GameObject dialog, float delay = 0, float scale = 1, bool OverPrevious = false)
    {
        if (!OverPrevious && ModalDialogs.Count > 0)
        {
            GameObject previous = ModalDialogs[ModalDialogs.Count - 1];
            if (previous != dialog && previous.activeSelf)
            {
                HiddenDialogs[dialog] = previous;
                previous.SetActive(false);
            }
        }
        ModalDialogs.Remove(dialog);
        ModalDialogs.Add(dialog);

        DOTween.Kill(dialog.transform);
        dialog.SetActive(true);
        dialog.transform.localScale = Vector3.zero;
        dialog.transform.DOScale(new Vector3(scale, scale, scale), 0.3f).SetDelay(delay).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Takes the dialog off ModalDialogs, shrinks it and deactivates it, and shows again the dialog
    /// it had hidden, if that one is still open.
    /// </summary>
    public static void CloseDialog(GameObject dialog, float delay = 0.1f)
    {
        ModalDialogs.Remove(dialog);

        DOTween.Kill(dialog.transform);
        dialog.transform.DOScale(Vector3.zero, 0.2f).SetDelay(delay).SetEase(Ease.InBack).OnComplete(() => dialog.SetActive(false));

        GameObject previous;
        if (HiddenDialogs.TryGetValue(dialog, out previous))
        {
            HiddenDialogs.Remove(dialog);
            if (previous && ModalDialogs.Contains(previous))
                previous.SetActive(true);
        }
    }

    public static Vector3 Translate(Vector3 v, float x, float y, float z)
    {
        return new Vector3(v.x + x, v.y + y, v.z + z);
    }

    public static void Shuffle<T>(this List<T> list, System.Random rnd)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = rnd.Next(i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
