// The parts of the statistics web service proxy that Reference.cs and Stat.cs lack (the proxy
// class, the product record and the FilmPack "top" entry that FilmPackInfo names), written from
// the callers: StatisticPusherService sends the user id with the product, system and OpticsPro
// records (SendOpticsProUserInfo) and reads back an ErrorType. The service lives outside; its URL
// comes from the WSStatisticsUrl setting.
namespace LandeZa.OpticsPro.WSStatistics {
    
    
    /// <remarks/>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Web.Services.WebServiceBindingAttribute(Name="StatSoap", Namespace="http://stat.example/Stat")]
    public partial class StatWebService : global::System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public StatWebService() {
            this.Url = global::LandeZa.OpticsPro.Properties.Settings.Default.WSStatisticsUrl;
        }
        
        /// <remarks/>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://stat.example/Stat/SendOpticsProUserInfo", RequestNamespace="http://stat.example/Stat", ResponseNamespace="http://stat.example/Stat", Use=global::System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=global::System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ErrorType SendOpticsProUserInfo(global::System.Guid userId, ProductInfo productInfo, SystemInfo systemInfo, OpticsProInfo opticsProInfo) {
            object[] results = this.Invoke("SendOpticsProUserInfo", new object[] {
                        userId,
                        productInfo,
                        systemInfo,
                        opticsProInfo});
            return ((ErrorType)(results[0]));
        }
    }
    
    /// <remarks/>
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.example/Stat")]
    public class ProductInfo {
        
        /// <remarks/>
        public int revision { get; set; }
        
        /// <remarks/>
        public string LANDEZA_Product_Name { get; set; }
        
        /// <remarks/>
        public string LANDEZA_Product_Version { get; set; }
        
        /// <remarks/>
        public bool LANDEZA_Feedback_Enabled { get; set; }
        
        /// <remarks/>
        public string LANDEZA_Product_Activation { get; set; }
    }
    
    /// <remarks/>
    /// An entry of FilmPackInfo's "top" lists; nothing in the program fills or reads one.
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.example/Stat")]
    public class FilmPackInfoTop {
    }
}
