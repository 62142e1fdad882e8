/// <summary>
/// Row for one product, keyed by product_id. A row whose status is 0 counts as invalid, and any
/// non-zero status passes. The begin and end times stay as raw strings here.
/// </summary>
[System.Serializable]
public class ProductData : DataBase
{
    public int product_id;
    public string product_name;
    public string product_detail;
    public string product_code;
    public int product_type;
    public int product_type_id;
    public int unit_price;
    public int amount;
    public int total_price;
    public int platform;
    public string dt_begin;
    public string dt_end;
    public int status;
    public string created;
    public string modified;

    public override int GetPrimaryKey()
    {
        return product_id
            ;
    }

    public override bool IsValid()
    {
        return ( status != 0 );
    }
}
