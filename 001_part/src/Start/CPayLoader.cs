using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Util
{
    /// <summary>A purchase waiting for the server: the store's transaction id and receipt.</summary>
    public struct SPayloadData
    {
        public string productId;
        public string txId;
        public string receipt;
    }

    /// <summary>
    /// The store purchases not yet confirmed by the server, by payload, in a file under
    /// persistentDataPath ("payload\tproductId\ttxId\treceipt" per line), so an interrupted
    /// purchase can be sent again (CIAPOne.PaymentRestore).
    /// </summary>
    public class CPayLoader
    {
        readonly string m_Path;
        readonly Dictionary<string, SPayloadData> m_Data = new Dictionary<string, SPayloadData>();
        readonly List<string> m_Order = new List<string>();

        public CPayLoader(string FileName)
        {
            m_Path = Path.Combine(Application.persistentDataPath, FileName);
            Load();
        }

        public void Load()
        {
            m_Data.Clear();
            m_Order.Clear();
            if (!File.Exists(m_Path))
                return;

            foreach (string Line in File.ReadAllLines(m_Path))
            {
                string[] Part = Line.Split('\t');
                if (Part.Length < 4 || Part[0].Length == 0)
                    continue;
                SPayloadData Data;
                Data.productId = Part[1];
                Data.txId = Part[2];
                Data.receipt = Part[3];
                Put(Part[0], Data);
            }
        }

        public void Save()
        {
            List<string> Lines = new List<string>();
            foreach (string Payload in m_Order)
            {
                SPayloadData Data = m_Data[Payload];
                Lines.Add(string.Join("\t", Payload, Data.productId ?? "", Data.txId ?? "", Data.receipt ?? ""));
            }
            File.WriteAllLines(m_Path, Lines.ToArray());
        }

        void Put(string Payload, SPayloadData Data)
        {
            if (!m_Data.ContainsKey(Payload))
                m_Order.Add(Payload);
            m_Data[Payload] = Data;
        }

        public bool IsPayload()
        {
            return m_Order.Count > 0;
        }

        public bool IsProductId(string ProductId)
        {
            foreach (SPayloadData Data in m_Data.Values)
                if (Data.productId == ProductId)
                    return true;
            return false;
        }

        /// <summary>A purchase is starting: its payload is kept for ProductId.</summary>
        public void CreatePayload(string Payload, string ProductId)
        {
            SPayloadData Data = new SPayloadData();
            Data.productId = ProductId;
            Put(Payload, Data);
        }

        /// <summary>The store paid: the transaction is kept until the server confirms it.</summary>
        public void Add(string Payload, string TxId, string Receipt)
        {
            SPayloadData Data;
            m_Data.TryGetValue(Payload, out Data);
            Data.txId = TxId;
            Data.receipt = Receipt;
            Put(Payload, Data);
        }

        public void Remove(string Payload)
        {
            if (Payload != null && m_Data.Remove(Payload))
                m_Order.Remove(Payload);
        }

        /// <summary>The oldest waiting payload, or null.</summary>
        public string GetPayload()
        {
            return m_Order.Count > 0 ? m_Order[0] : null;
        }

        public SPayloadData? GetData(string Payload)
        {
            SPayloadData Data;
            if (Payload != null && m_Data.TryGetValue(Payload, out Data))
                return Data;
            return null;
        }
    }

    /// <summary>
    /// One text value in a file under persistentDataPath (the device user id in "config.txt").
    /// </summary>
    public class CConfigFile
    {
        readonly string m_Path;

        public CConfigFile(string FileName)
        {
            m_Path = Path.Combine(Application.persistentDataPath, FileName);
        }

        /// <summary>The stored text, or null when the file is missing or empty.</summary>
        public string ReadStringFromFile()
        {
            if (!File.Exists(m_Path))
                return null;
            string Text = File.ReadAllText(m_Path).Trim();
            return Text.Length == 0 ? null : Text;
        }

        public void WriteStringToFile(string Text)
        {
            File.WriteAllText(m_Path, Text ?? string.Empty);
        }

        public void DeleteFile()
        {
            if (File.Exists(m_Path))
                File.Delete(m_Path);
        }
    }
}
