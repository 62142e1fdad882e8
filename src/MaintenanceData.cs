/*
 * Maintenance notice row keyed by id; a status of 0 marks it invalid, so storing it removes any
 * row with that id.
 */
using System;

[Serializable]
public class MaintenanceData : DataBase
{
    public int id;
    public string title;
    public string body;
    public string dt_begin;
    public string dt_end;
    public int status;
    public string created;
    public string modified;

    public override int GetPrimaryKey()
    {
        return id;
    }
    public override bool IsValid()
    {
        return status != 0;
    }
}
