using LitJson;

/// <summary>
/// The answer of GetAllUserDataList.
/// </summary>
public class JsonData_AllUserDataList : JsonData { }
