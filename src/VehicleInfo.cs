/*
 * Holds a vehicle's id plus three attribute values and three levels, all as ObscuredInt, and
 * writes or reads them in binary. Save writes the id, then each value-and-level pair in turn, so
 * Load must read in that same order. New vehicles start every level at 1.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class VehicleInfo
{
    public int id;
    public ObscuredInt[] attr=new ObscuredInt[3];
    public ObscuredInt[] attrLevel = new ObscuredInt[3];
    public VehicleInfo(int id)
    {
        this.id = id;
        for (int i = 0; i < attrLevel.Length; i++)
        {
            attrLevel[i] = 1;
        }
    }

    public void Save(BinaryWriter bw)
    {
        bw.Write(id);
        for (int i = 0; i < attr.Length; i++)
        {
            bw.Write(attr[i]);
            bw.Write(attrLevel[i]);
        }
    }

    public static VehicleInfo Load(BinaryReader br)
    {
        int id = br.ReadInt32();
        VehicleInfo info = new VehicleInfo(id);
        for (int i = 0; i < 3; i++)
        {
            info.attr[i] = br.ReadInt32();
            info.attrLevel[i] = br.ReadInt32();
        }
        return info;
    }
}
