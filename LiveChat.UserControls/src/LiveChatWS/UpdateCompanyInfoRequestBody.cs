namespace LiveChat.UserControls.LiveChatWS {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UpdateCompanyInfoRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string properties;
        
        public UpdateCompanyInfoRequestBody() {
        }
        
        public UpdateCompanyInfoRequestBody(string properties) {
            this.properties = properties;
        }
    }
}
