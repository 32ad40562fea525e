/*
 * Abstract id-to-name source whose values DataCombineXml turns into XML items.
 */
using System.Collections.Generic;

public abstract class DataAccess
{
    public abstract void setData(Dictionary<int, string> data);
    public abstract Dictionary<int, string> getData();
}
