/*
 * Builds a sort dialog from prefabs and opens it for a training monster list, preselecting the
 * list's current sort type.
 */
using UnityEngine;
using System;

using SpecialEventClasses;
using ECC_ControllBase;

//------------------------------------------------------------ 
/// <summary>
/// トレーニング画面の一部([所持の魔物]の下記にある[OP編成カード][魔物図鑑]での
/// [Tab牧に表示]=列表示させたい＝要素の表示順序決定のためのダイアログ用クラス
/// 
/// SortDialogから派生したプログラムでトレーニングでサンプルデータのように複数回必要となるアイテムが
/// 並んだUIかつ、リストが画面サイズ(UIのエリア)に収まらない場合もしくはリストの要素によってはUIのエリアから
/// 表示がはみ出してしまうケースで[viewport]を使用しアイテムが動いているように見せるものの親クラスです
/// </summary>	
public class TrnMonsterSortDialog : SortDialogControll
{
    public void OpenDialog(TrnMonsterListBase list)
    {
        if (list == null)
        {
            return;
        }

        // Gives the base dialog the list's object, its current sort type as an int and the name
        // SortList; a null list opens nothing.
        this.OpenDialog(list.gameObject, (int)list.NowSortType, "SortList");
    }

    public static TrnMonsterSortDialog CreateDialog(
        UnityEngine.Object prefabDialog,
        UnityEngine.Object prefabScroll,
        UnityEngine.Object prefabButton,
        string[] buttonTexts)
    {
        TrnMonsterSortDialog result = null;

        // Returns null if any of the three prefabs is missing.
        if (prefabDialog && prefabScroll && prefabButton)
        {
            GameObject Work_Dialog = UnityEngine.GameObject.Instantiate(prefabDialog) as GameObject;
            GameObject Work_Scroll = UnityEngine.GameObject.Instantiate(prefabScroll) as GameObject;
            Work_Scroll.name = "SortScroll";
            // Named SortScroll and placed under the dialog before the buttons are built.
            SetParent(Work_Scroll, Work_Dialog);

            result = Work_Dialog.AddComponent<TrnMonsterSortDialog>();
            result.CreateButton(prefabButton, buttonTexts);
            // Closed right after creation, so the dialog only appears on OpenDialog.
            result.CloseDialog();
        }

        return result;
    }
}
