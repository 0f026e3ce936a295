namespace LiveChat.UserControls.LiveChatWS {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LiveChatWS.LiveChatWSSoap")]
    public interface LiveChatWSSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendPasswordMail", ReplyAction="*")]
        LiveChat.UserControls.LiveChatWS.SendPasswordMailResponse SendPasswordMail(LiveChat.UserControls.LiveChatWS.SendPasswordMailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateCompanyInfo", ReplyAction="*")]
        LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoResponse UpdateCompanyInfo(LiveChat.UserControls.LiveChatWS.UpdateCompanyInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetCompanyInfo", ReplyAction="*")]
        LiveChat.UserControls.LiveChatWS.GetCompanyInfoResponse GetCompanyInfo(LiveChat.UserControls.LiveChatWS.GetCompanyInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/resetLiveChatPassword", ReplyAction="*")]
        LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordResponse resetLiveChatPassword(LiveChat.UserControls.LiveChatWS.resetLiveChatPasswordRequest request);
    }
}
