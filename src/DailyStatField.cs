using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Одна дневная статистика: счётчик или, для строковых (DailyQuestList.notInt), набор разных строк.
/// </summary>
[Serializable]
public class DailyStatField
{
    public DailyStatName statName;

    [JsonProperty]
    private int intValue;

    [JsonProperty]
    private List<string> listValue = new List<string>();

    /// <summary>
    /// Значение: число разных строк, если они есть, иначе счётчик.
    /// </summary>
    [JsonIgnore]
    public int Value
    {
        get { return listValue.Count > 0 ? listValue.Count : intValue; }
    }

    public void SetIntValue(int value)
    {
        intValue = value;
    }

    public void AddIntValue(int value)
    {
        intValue += value;
    }

    /// <summary>
    /// Запоминает строку; повтор не считается.
    /// </summary>
    public void AddListValue(string value)
    {
        if (!listValue.Contains(value))
            listValue.Add(value);
    }

    public void ClearList()
    {
        listValue.Clear();
    }
}
