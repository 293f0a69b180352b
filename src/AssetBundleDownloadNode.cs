/*
 * Describes one asset bundle to fetch: its file name, Hash128 key and CRC. Two nodes are equal
 * only when all three fields match.
 */
using System;
using UnityEngine;

//add for Unity5.3.4
//file bundle node
public class AssetBundleDownloadNode : IEquatable<AssetBundleDownloadNode>
{
    public string PkName = string.Empty;                      //file name
    public Hash128 Hash;
    public uint Crc;

    public AssetBundleDownloadNode(string pkName, Hash128 hash, uint crc)
    {
        PkName = pkName;
        Hash = hash;
        Crc = crc;
    }

    public bool Equals(AssetBundleDownloadNode other)
    {
        // A null other throws NullReferenceException here.
        if (PkName == other.PkName && Hash.Equals(other.Hash) && Crc == other.Crc)
        {
            return true;
        }
        return false;
    }
}
