namespace com.mobileapptracking {
    /// <summary>
    /// MATItem is a generic object to keep 
    /// track of IAP/purchase properties.
    /// </summary>
    public struct MATItem {
        public string name;
        public double unitPrice;
        public int quantity;
        public double revenue;
        public string attribute1;
        public string attribute2;
        public string attribute3;
        public string attribute4;
        public string attribute5;
    }
}
