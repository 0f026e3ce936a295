namespace LiveChat.UserControls.LCUserService {
    using System.Data;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://livechat.vendor.example/", ConfigurationName="LCUserService.LiveChatServiceSoap")]
    public interface LiveChatServiceSoap {
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SendToServer", ReplyAction="*")]
        void LC_SendToServer(System.Guid authcode, int companyid, int userid, string message);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SendToServer", ReplyAction="*")]
        System.IAsyncResult BeginLC_SendToServer(System.Guid authcode, int companyid, int userid, string message, System.AsyncCallback callback, object asyncState);
        
        void EndLC_SendToServer(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetServiceChatingList", ReplyAction="*")]
        string LC_GetServiceChatingList(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetServiceChatingList", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetServiceChatingList(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetServiceChatingList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetOfflineMessageLocker", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetOfflineMessageLocker(System.Guid authcode, int companyid, int userid, System.Guid messageid, bool islockoperation);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetOfflineMessageLocker", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetOfflineMessageLocker(System.Guid authcode, int companyid, int userid, System.Guid messageid, bool islockoperation, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetOfflineMessageLocker(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetSpecifiedVisitor", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetSpecifiedVisitor(System.Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetSpecifiedVisitor", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetSpecifiedVisitor(System.Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetSpecifiedVisitor(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceSendMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        bool LC_ServiceSendMessage(System.Guid authcode, int companyid, int userid, bool isAutoReply, string sourcemessage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceSendMessage", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceSendMessage(System.Guid authcode, int companyid, int userid, bool isAutoReply, string sourcemessage, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ServiceSendMessage(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceSubmitKnowledge", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        bool LC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, System.Guid authcode, int sk_cid, int sk_uid, string sk_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceSubmitKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceSubmitKnowledge(System.Guid authcode, int sk_cid, int sk_uid, string sk_xml, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceUpdateKnowledge", ReplyAction="*")]
        bool LC_ServiceUpdateKnowledge(System.Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceUpdateKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceUpdateKnowledge(System.Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ServiceUpdateKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceStartChat", ReplyAction="*")]
        void LC_ServiceStartChat(System.Guid authcode, int companyid, int userid, string str);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceStartChat", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceStartChat(System.Guid authcode, int companyid, int userid, string str, System.AsyncCallback callback, object asyncState);
        
        void EndLC_ServiceStartChat(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceGetChatLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_ServiceGetChatLog(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceGetChatLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetChatLog(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetChatLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceGetOfflineMessage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, System.Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceGetOfflineMessage", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetOfflineMessage(System.Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceGetHistory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_ServiceGetHistory(out int gsch_return_count, System.Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceGetHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetHistory(System.Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetHistory(out int gsch_return_count, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceGetTrack40", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_ServiceGetTrack40(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceGetTrack40", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetTrack40(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetTrack40(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceGetTrack", ReplyAction="*")]
        string LC_ServiceGetTrack(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceGetTrack", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetTrack(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetTrack(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceGetOldChatLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_ServiceGetOldChatLog(out string at_temp_logonname, System.Guid authcode, int at_cid, int at_uid, int at_fromid, System.Guid at_chatid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceGetOldChatLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetOldChatLog(System.Guid authcode, int at_cid, int at_uid, int at_fromid, System.Guid at_chatid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetOldChatLog(out string at_temp_logonname, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ServiceGetOnlineUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_ServiceGetOnlineUser(System.Guid authcode, int gos_cid, int gos_uid, System.Guid gos_chatid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ServiceGetOnlineUser", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetOnlineUser(System.Guid authcode, int gos_cid, int gos_uid, System.Guid gos_chatid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetOnlineUser(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetChatLogData", ReplyAction="*")]
        string LC_MonitorGetChatLogData(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetChatLogData", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetChatLogData(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetChatLogData(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetHistory", ReplyAction="*")]
        string LC_MonitorGetHistory(out int returncount, System.Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, System.DateTime gch_start, System.DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetHistory(System.Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, System.DateTime gch_start, System.DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetHistory(out int returncount, System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetSatisfactionDetail", ReplyAction="*")]
        string LC_MonitorGetSatisfactionDetail(System.Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, System.DateTime gsd_start, System.DateTime gsd_end, bool gsd_iscount, string gsd_winkey);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetSatisfactionDetail", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetSatisfactionDetail(System.Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, System.DateTime gsd_start, System.DateTime gsd_end, bool gsd_iscount, string gsd_winkey, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetSatisfactionDetail(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetTimeStats", ReplyAction="*")]
        string LC_MonitorGetTimeStats(System.Guid authcode, int gts_cid, int gts_uid, System.DateTime gts_start, System.DateTime gts_end, int gts_flogtype);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetTimeStats", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetTimeStats(System.Guid authcode, int gts_cid, int gts_uid, System.DateTime gts_start, System.DateTime gts_end, int gts_flogtype, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetTimeStats(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetLocationStatistics", ReplyAction="*")]
        string LC_MonitorGetLocationStatistics(System.Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetLocationStatistics", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetLocationStatistics(System.Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetLocationStatistics(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetSatisfaction", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_MonitorGetSatisfaction(System.Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetSatisfaction", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetSatisfaction(System.Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetSatisfaction(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetPerformance", ReplyAction="*")]
        string LC_MonitorGetPerformance(System.Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetPerformance", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetPerformance(System.Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetPerformance(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetChatLogs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_MonitorGetChatLogs(System.Guid authcode, int gcl_cid, int gcl_uid, System.Guid gcl_chatsessionid, bool gcl_authorize);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetChatLogs", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetChatLogs(System.Guid authcode, int gcl_cid, int gcl_uid, System.Guid gcl_chatsessionid, bool gcl_authorize, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetChatLogs(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetChatList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_MonitorGetChatList(System.Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetChatList", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetChatList(System.Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetChatList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_MonitorGetGroupUsers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_MonitorGetGroupUsers(out string onlineusers, System.Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_MonitorGetGroupUsers", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetGroupUsers(System.Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetGroupUsers(out string onlineusers, System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetCompany", ReplyAction="*")]
        string LC_GetCompany(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetCompany", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetCompany(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetCompany(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SaveCompany", ReplyAction="*")]
        string LC_SaveCompany(System.Guid authcode, int sci_cid, int userid, string xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SaveCompany", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveCompany(System.Guid authcode, int sci_cid, int userid, string xml, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveCompany(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SaveRejectedIP", ReplyAction="*")]
        string LC_SaveRejectedIP(System.Guid authcode, int urip_cid, int urip_uid, string urip_iplist);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SaveRejectedIP", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveRejectedIP(System.Guid authcode, int urip_cid, int urip_uid, string urip_iplist, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveRejectedIP(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SaveRejectedWord", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_SaveRejectedWord(System.Guid authcode, int urw_cid, int urw_uid, string urw_word);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SaveRejectedWord", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveRejectedWord(System.Guid authcode, int urw_cid, int urw_uid, string urw_word, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveRejectedWord(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SaveSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_SaveSetting(System.Guid authcode, int uss_cid, int uss_uid, string uss_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SaveSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveSetting(System.Guid authcode, int uss_cid, int uss_uid, string uss_xml, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SavePageSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_SavePageSetting(System.Guid authcode, int sps_cid, int sps_uid, string sps_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SavePageSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_SavePageSetting(System.Guid authcode, int sps_cid, int sps_uid, string sps_xml, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SavePageSetting(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetUsers", ReplyAction="*")]
        string LC_GetUsers(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetUsers", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUsers(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUsers(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SaveUser", ReplyAction="*")]
        bool LC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, System.Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, System.Data.DataSet uu_dataset);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SaveUser", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveUser(System.Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, System.Data.DataSet uu_dataset, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ChangePassWord", ReplyAction="*")]
        string LC_ChangePassWord(System.Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ChangePassWord", ReplyAction="*")]
        System.IAsyncResult BeginLC_ChangePassWord(System.Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ChangePassWord(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetGroups", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetGroups(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetGroups", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetGroups(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetGroups(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SaveGroup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        bool LC_SaveGroup(out bool isnew, out string xml, System.Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SaveGroup", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveGroup(System.Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_SaveGroup(out bool isnew, out string xml, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_CheckKnowledge", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        bool LC_CheckKnowledge(System.Guid authcode, int cid, int uid, string idlist);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_CheckKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_CheckKnowledge(System.Guid authcode, int cid, int uid, string idlist, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_CheckKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetUncheckKnowledgeCount", ReplyAction="*")]
        int LC_GetUncheckKnowledgeCount(System.Guid authcode, int cid, int uid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetUncheckKnowledgeCount", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUncheckKnowledgeCount(System.Guid authcode, int cid, int uid, System.AsyncCallback callback, object asyncState);
        
        int EndLC_GetUncheckKnowledgeCount(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetUncheckKnowledge", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetUncheckKnowledge(System.Guid authcode, int gk_cid, int gk_uid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetUncheckKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUncheckKnowledge(System.Guid authcode, int gk_cid, int gk_uid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUncheckKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetKnowledge", ReplyAction="*")]
        string LC_GetKnowledge(System.Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, System.DateTime gk_starttime, System.DateTime gk_endtime, string gk_filter, string gk_keyword);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetKnowledge(System.Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, System.DateTime gk_starttime, System.DateTime gk_endtime, string gk_filter, string gk_keyword, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetKnowledgeMoveDirectory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetKnowledgeMoveDirectory(System.Guid authcode, int gkdl_cid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetKnowledgeMoveDirectory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetKnowledgeMoveDirectory(System.Guid authcode, int gkdl_cid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetKnowledgeMoveDirectory(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetSystemLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetSystemLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetSystemLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetMonitorSystemLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetMonitorSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetMonitorSystemLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetMonitorSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetMonitorSystemLog(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetSetting", ReplyAction="*")]
        string LC_GetSetting(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetSetting(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetDefaultSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetDefaultSetting();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetDefaultSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetDefaultSetting(System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetDefaultSetting(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetPageSetting", ReplyAction="*")]
        string LC_GetPageSetting(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetPageSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetPageSetting(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetPageSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetDefaultPageSetting", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetDefaultPageSetting();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetDefaultPageSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetDefaultPageSetting(System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetDefaultPageSetting(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetRejectedWords", ReplyAction="*")]
        string LC_GetRejectedWords(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetRejectedWords", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetRejectedWords(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetRejectedWords(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetRejectedIPs", ReplyAction="*")]
        string LC_GetRejectedIPs(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetRejectedIPs", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetRejectedIPs(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetRejectedIPs(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_UploadFileByChat", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        int LC_UploadFileByChat(System.Guid authcode, int companyid, int userid, string xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_UploadFileByChat", ReplyAction="*")]
        System.IAsyncResult BeginLC_UploadFileByChat(System.Guid authcode, int companyid, int userid, string xml, System.AsyncCallback callback, object asyncState);
        
        int EndLC_UploadFileByChat(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetUserChat", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetUserChat(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetUserChat", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUserChat(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUserChat(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetUserChatLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetUserChatLog(System.Guid authcode, int companyid, int userid, System.Guid chatid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetUserChatLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUserChatLog(System.Guid authcode, int companyid, int userid, System.Guid chatid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUserChatLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetCompanyNews", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetCompanyNews(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetCompanyNews(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_AddOrEditCompanyNews", ReplyAction="*")]
        bool LC_AddOrEditCompanyNews(System.Guid authcode, bool isNew, int companyid, int autouserid, System.Guid newsid, string title, string url);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_AddOrEditCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_AddOrEditCompanyNews(System.Guid authcode, bool isNew, int companyid, int autouserid, System.Guid newsid, string title, string url, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_AddOrEditCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_DeleteCompanyNews", ReplyAction="*")]
        bool LC_DeleteCompanyNews(System.Guid authcode, int companyid, int autouserid, System.Guid newsid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_DeleteCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_DeleteCompanyNews(System.Guid authcode, int companyid, int autouserid, System.Guid newsid, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_DeleteCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_ClearCompanyNews", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        bool LC_ClearCompanyNews(System.Guid authcode, int companyid, int autouserid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_ClearCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_ClearCompanyNews(System.Guid authcode, int companyid, int autouserid, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ClearCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetMessageInfoById", ReplyAction="*")]
        string LC_GetMessageInfoById(System.Guid authcode, int companyid, int userid, System.Guid messageId);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetMessageInfoById", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetMessageInfoById(System.Guid authcode, int companyid, int userid, System.Guid messageId, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetMessageInfoById(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_SaveVisitorCard", ReplyAction="*")]
        bool LC_SaveVisitorCard(out bool isNew, out string returnInfo, System.Guid authcode, int companyid, int autouserid, string email, string initEmail, System.Guid visitorcardid, System.Data.DataSet vc_dataset);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_SaveVisitorCard", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveVisitorCard(System.Guid authcode, int companyid, int autouserid, string email, string initEmail, System.Guid visitorcardid, System.Data.DataSet vc_dataset, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_SaveVisitorCard(out bool isNew, out string returnInfo, System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetVisitorCard", ReplyAction="*")]
        string LC_GetVisitorCard(System.Guid authcode, int companyid, int userid, string email);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetVisitorCard", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetVisitorCard(System.Guid authcode, int companyid, int userid, string email, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetVisitorCard(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetVisitorHistory", ReplyAction="*")]
        string LC_GetVisitorHistory(out int rowcount, System.Guid authcode, int companyid, int userid, System.Guid visitorcardId, int pagesize, int currentpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetVisitorHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetVisitorHistory(System.Guid authcode, int companyid, int userid, System.Guid visitorcardId, int pagesize, int currentpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetVisitorHistory(out int rowcount, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetVisitorChatHistory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetVisitorChatHistory(out int rowcount, System.Guid authcode, int companyid, int userid, System.Guid visitorcardid, int pagesize, int currentpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetVisitorChatHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetVisitorChatHistory(System.Guid authcode, int companyid, int userid, System.Guid visitorcardid, int pagesize, int currentpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetVisitorChatHistory(out int rowcount, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetChatHistoryByVisitorAndService", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        string LC_GetChatHistoryByVisitorAndService(out int gsch_return_count, System.Guid authcode, System.Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetChatHistoryByVisitorAndService", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetChatHistoryByVisitorAndService(System.Guid authcode, System.Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetChatHistoryByVisitorAndService(out int gsch_return_count, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/DeleteChatHistory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        bool DeleteChatHistory(System.Guid authcode, int companyid, int userid, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/DeleteChatHistory", ReplyAction="*")]
        System.IAsyncResult BeginDeleteChatHistory(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState);
        
        bool EndDeleteChatHistory(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/DeleteOfflineMessage", ReplyAction="*")]
        bool DeleteOfflineMessage(System.Guid authcode, int companyid, int userid, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/DeleteOfflineMessage", ReplyAction="*")]
        System.IAsyncResult BeginDeleteOfflineMessage(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState);
        
        bool EndDeleteOfflineMessage(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/LC_GetChatSessionHistory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute]
        System.Data.DataSet LC_GetChatSessionHistory(System.Guid authcode, int companyid, int userid, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/LC_GetChatSessionHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetChatSessionHistory(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState);
        
        System.Data.DataSet EndLC_GetChatSessionHistory(System.IAsyncResult result);
        
        [System.ServiceModel.XmlSerializerFormatAttribute]
        [System.ServiceModel.OperationContractAttribute(Action="http://livechat.vendor.example/DeleteSystemLog", ReplyAction="*")]
        int DeleteSystemLog(System.Guid authcode, int companyid, int userid, int deltype, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://livechat.vendor.example/DeleteSystemLog", ReplyAction="*")]
        System.IAsyncResult BeginDeleteSystemLog(System.Guid authcode, int companyid, int userid, int deltype, string condition, System.AsyncCallback callback, object asyncState);
        
        int EndDeleteSystemLog(System.IAsyncResult result);
    }
}
