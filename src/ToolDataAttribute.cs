/*
 * Marks fields, properties or classes with two flags and a label for an editing tool. The values
 * are fixed in the constructor and exposed only through read-only getters. AllowMultiple lets one
 * member carry several of these, and Inherited = false keeps the attribute from applying to
 * derived classes.
 */
using System;

/// <summary>
/// ツールに編集項目を表示するためのアトリビュート
/// </summary>
[ AttributeUsage( AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Property
                    , AllowMultiple = true , Inherited = false)]
public class ToolDataAttribute : System.Attribute
{
    private bool  m_bUse;
    private bool  m_bEnable;

    private string m_strItemName;

    /// <summary>
    /// 初期化
    /// </summary>
    public ToolDataAttribute( bool bUse, bool bEnable,string strItemName )
    {
        m_bUse        = bUse;
        m_bEnable     = bEnable;
        m_strItemName = strItemName;
    }

    /// <summary>
    /// 使用判定
    /// </summary>
    public bool Use{get{ return m_bUse; }}
    /// <summary>
    /// 有効判定
    /// </summary>
    public bool Enable{get{ return m_bEnable; }}
    /// <summary>
    /// アイテム名
    /// </summary>
    public string ItemName{get{ return m_strItemName; }}

}
