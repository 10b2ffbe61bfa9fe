// Stand-in for the game around this code: its cards, its reward canvas and its modal dialog.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCard
{
    public string name;
}

public class LoadCartas
{
    public static LoadCartas allcards = new LoadCartas();
    public List<DataCard> cards = new List<DataCard> { new DataCard { name = "Recovery Health" }, new DataCard { name = "Slow motion" } };
}

public class CanvasUIRecompensa : MonoBehaviour
{
    // Only the rewards this code hands out are named; it passes 0 for the others.
    public void CreateSortedCardsFromClosedList(int money, int gold, int other1, int other2, int other3, int other4, int tickets, int ticketsEvent, int other5, List<DataCard> cards, List<int> counts)
    {
        string text = "game: reward money " + money + ", gold " + gold + ", tickets " + tickets + ", event tickets " + ticketsEvent;
        for (int i = 0; i < cards.Count; i++)
            text += ", " + counts[i] + " x " + cards[i].name;
        Console.WriteLine(text);
    }
}

public class AppExitManager
{
    public static AppExitManager Instance = new AppExitManager();
    public ModalDialog ModalDialog = new ModalDialog();
}

public class ModalDialog
{
    Action yes, no;

    public void Show(string title, string description, string yesText, string noText, Action yesAct, Action noAct)
    {
        yes = yesAct;
        no = noAct;
        Console.WriteLine("game: dialog " + title + ": " + description + " [" + yesText + "] [" + noText + "]");
    }

    public void PressYes() => yes();

    public void PressNo() => no();
}
