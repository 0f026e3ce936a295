namespace LiveChat.UserControls.LiveChatWS {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendPasswordMailRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendPasswordMail", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.SendPasswordMailRequestBody Body;
        
        public SendPasswordMailRequest() {
        }
        
        public SendPasswordMailRequest(LiveChatWS.SendPasswordMailRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendPasswordMailResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendPasswordMailResponse", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.SendPasswordMailResponseBody Body;
        
        public SendPasswordMailResponse() {
        }
        
        public SendPasswordMailResponse(LiveChatWS.SendPasswordMailResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendPasswordMailResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool SendPasswordMailResult;
        
        public SendPasswordMailResponseBody() {
        }
        
        public SendPasswordMailResponseBody(bool SendPasswordMailResult) {
            this.SendPasswordMailResult = SendPasswordMailResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateCompanyInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateCompanyInfo", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.UpdateCompanyInfoRequestBody Body;
        
        public UpdateCompanyInfoRequest() {
        }
        
        public UpdateCompanyInfoRequest(LiveChatWS.UpdateCompanyInfoRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UpdateCompanyInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UpdateCompanyInfoResponse", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.UpdateCompanyInfoResponseBody Body;
        
        public UpdateCompanyInfoResponse() {
        }
        
        public UpdateCompanyInfoResponse(LiveChatWS.UpdateCompanyInfoResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UpdateCompanyInfoResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UpdateCompanyInfoResult;
        
        public UpdateCompanyInfoResponseBody() {
        }
        
        public UpdateCompanyInfoResponseBody(bool UpdateCompanyInfoResult) {
            this.UpdateCompanyInfoResult = UpdateCompanyInfoResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCompanyInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCompanyInfo", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.GetCompanyInfoRequestBody Body;
        
        public GetCompanyInfoRequest() {
        }
        
        public GetCompanyInfoRequest(LiveChatWS.GetCompanyInfoRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetCompanyInfoRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uuid;
        
        public GetCompanyInfoRequestBody() {
        }
        
        public GetCompanyInfoRequestBody(string uuid) {
            this.uuid = uuid;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCompanyInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCompanyInfoResponse", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.GetCompanyInfoResponseBody Body;
        
        public GetCompanyInfoResponse() {
        }
        
        public GetCompanyInfoResponse(LiveChatWS.GetCompanyInfoResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetCompanyInfoResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string GetCompanyInfoResult;
        
        public GetCompanyInfoResponseBody() {
        }
        
        public GetCompanyInfoResponseBody(string GetCompanyInfoResult) {
            this.GetCompanyInfoResult = GetCompanyInfoResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class resetLiveChatPasswordRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="resetLiveChatPassword", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.resetLiveChatPasswordRequestBody Body;
        
        public resetLiveChatPasswordRequest() {
        }
        
        public resetLiveChatPasswordRequest(LiveChatWS.resetLiveChatPasswordRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class resetLiveChatPasswordRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string companynamekey;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int secondsearchtype;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string secondsearchtext;
        
        public resetLiveChatPasswordRequestBody() {
        }
        
        public resetLiveChatPasswordRequestBody(string companynamekey, int secondsearchtype, string secondsearchtext) {
            this.companynamekey = companynamekey;
            this.secondsearchtype = secondsearchtype;
            this.secondsearchtext = secondsearchtext;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class resetLiveChatPasswordResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="resetLiveChatPasswordResponse", Namespace="http://tempuri.org/", Order=0)]
        public LiveChatWS.resetLiveChatPasswordResponseBody Body;
        
        public resetLiveChatPasswordResponse() {
        }
        
        public resetLiveChatPasswordResponse(LiveChatWS.resetLiveChatPasswordResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class resetLiveChatPasswordResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int resetLiveChatPasswordResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string message;
        
        public resetLiveChatPasswordResponseBody() {
        }
        
        public resetLiveChatPasswordResponseBody(int resetLiveChatPasswordResult, string message) {
            this.resetLiveChatPasswordResult = resetLiveChatPasswordResult;
            this.message = message;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class LiveChatWSSoapClient : System.ServiceModel.ClientBase<LiveChat.UserControls.LiveChatWS.LiveChatWSSoap>, LiveChat.UserControls.LiveChatWS.LiveChatWSSoap {
        
        public LiveChatWSSoapClient() {
        }
        
        public LiveChatWSSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LiveChatWSSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LiveChatWSSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LiveChatWSSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LiveChat.UserControls.LiveChatWS.SendPasswordMailResponse LiveChat.UserControls.LiveChatWS.LiveChatWSSoap.SendPasswordMail(LiveChat.UserControls.LiveChatWS.SendPasswordMailRequest request) {
            return base.Channel.SendPasswordMail(request);
        }
        
        public bool SendPasswordMail(string companyid, string username, string newpassword, string email, string serverip) {
            LiveChat.UserControls.LiveChatWS.SendPasswordMailRequest inValue = new LiveChat.UserControls.LiveChatWS.SendPasswordMailRequest();
            inValue.Body = new LiveChat.UserControls.LiveChatWS.SendPasswordMailRequestBody();
            inValue.Body.companyid = companyid;
            inValue.Body.username = username;
            inValue.Body.newpassword = newpassword;
            inValue.Body.email = email;
            inValue.Body.serverip = serverip;
            LiveChat.UserControls.LiveChatWS.SendPasswordMailResponse retVal = ((LiveChat.UserControls.LiveChatWS.LiveChatWSSoap)(this)).SendPasswordMail(inValue);
            return retVal.Body.SendPasswordMailResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoResponse LiveChat.UserControls.LiveChatWS.LiveChatWSSoap.UpdateCompanyInfo(LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoRequest request) {
            return base.Channel.UpdateCompanyInfo(request);
        }
        
        public bool UpdateCompanyInfo(string properties) {
            LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoRequest inValue = new LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoRequest();
            inValue.Body = new LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoRequestBody();
            inValue.Body.properties = properties;
            LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoResponse retVal = ((LiveChat.UserControls.LiveChatWS.LiveChatWSSoap)(this)).UpdateCompanyInfo(inValue);
            return retVal.Body.UpdateCompanyInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LiveChat.UserControls.LiveChatWS.GetCompanyInfoResponse LiveChat.UserControls.LiveChatWS.LiveChatWSSoap.GetCompanyInfo(LiveChat.UserControls.LiveChatWS.GetCompanyInfoRequest request) {
            return base.Channel.GetCompanyInfo(request);
        }
        
        public string GetCompanyInfo(string uuid) {
            LiveChat.UserControls.LiveChatWS.GetCompanyInfoRequest inValue = new LiveChat.UserControls.LiveChatWS.GetCompanyInfoRequest();
            inValue.Body = new LiveChat.UserControls.LiveChatWS.GetCompanyInfoRequestBody();
            inValue.Body.uuid = uuid;
            LiveChat.UserControls.LiveChatWS.GetCompanyInfoResponse retVal = ((LiveChat.UserControls.LiveChatWS.LiveChatWSSoap)(this)).GetCompanyInfo(inValue);
            return retVal.Body.GetCompanyInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordResponse LiveChat.UserControls.LiveChatWS.LiveChatWSSoap.resetLiveChatPassword(LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordRequest request) {
            return base.Channel.resetLiveChatPassword(request);
        }
        
        public int resetLiveChatPassword(string companynamekey, int secondsearchtype, string secondsearchtext, out string message) {
            LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordRequest inValue = new LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordRequest();
            inValue.Body = new LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordRequestBody();
            inValue.Body.companynamekey = companynamekey;
            inValue.Body.secondsearchtype = secondsearchtype;
            inValue.Body.secondsearchtext = secondsearchtext;
            LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordResponse retVal = ((LiveChat.UserControls.LiveChatWS.LiveChatWSSoap)(this)).resetLiveChatPassword(inValue);
            message = retVal.Body.message;
            return retVal.Body.resetLiveChatPasswordResult;
        }
    }
}
