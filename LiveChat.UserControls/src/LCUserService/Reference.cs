namespace LiveChat.UserControls.LCUserService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.lc.elratra.com/", ConfigurationName="LCUserService.LiveChatServiceSoap")]
    public interface LiveChatServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SendToServer", ReplyAction="*")]
        void LC_SendToServer(System.Guid authcode, int companyid, int userid, string message);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SendToServer", ReplyAction="*")]
        System.IAsyncResult BeginLC_SendToServer(System.Guid authcode, int companyid, int userid, string message, System.AsyncCallback callback, object asyncState);
        
        void EndLC_SendToServer(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetServiceChatingList", ReplyAction="*")]
        string LC_GetServiceChatingList(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetServiceChatingList", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetServiceChatingList(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetServiceChatingList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetOfflineMessageLocker", ReplyAction="*")]
        string LC_GetOfflineMessageLocker(System.Guid authcode, int companyid, int userid, System.Guid messageid, bool islockoperation);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetOfflineMessageLocker", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetOfflineMessageLocker(System.Guid authcode, int companyid, int userid, System.Guid messageid, bool islockoperation, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetOfflineMessageLocker(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetSpecifiedVisitor", ReplyAction="*")]
        string LC_GetSpecifiedVisitor(System.Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetSpecifiedVisitor", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetSpecifiedVisitor(System.Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetSpecifiedVisitor(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceSendMessage", ReplyAction="*")]
        bool LC_ServiceSendMessage(System.Guid authcode, int companyid, int userid, bool isAutoReply, string sourcemessage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceSendMessage", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceSendMessage(System.Guid authcode, int companyid, int userid, bool isAutoReply, string sourcemessage, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ServiceSendMessage(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceSubmitKnowledge", ReplyAction="*")]
        bool LC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, System.Guid authcode, int sk_cid, int sk_uid, string sk_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceSubmitKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceSubmitKnowledge(System.Guid authcode, int sk_cid, int sk_uid, string sk_xml, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceUpdateKnowledge", ReplyAction="*")]
        bool LC_ServiceUpdateKnowledge(System.Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceUpdateKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceUpdateKnowledge(System.Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ServiceUpdateKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceStartChat", ReplyAction="*")]
        void LC_ServiceStartChat(System.Guid authcode, int companyid, int userid, string str);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceStartChat", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceStartChat(System.Guid authcode, int companyid, int userid, string str, System.AsyncCallback callback, object asyncState);
        
        void EndLC_ServiceStartChat(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceGetChatLog", ReplyAction="*")]
        string LC_ServiceGetChatLog(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceGetChatLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetChatLog(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetChatLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceGetOfflineMessage", ReplyAction="*")]
        string LC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, System.Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceGetOfflineMessage", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetOfflineMessage(System.Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceGetHistory", ReplyAction="*")]
        string LC_ServiceGetHistory(out int gsch_return_count, System.Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceGetHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetHistory(System.Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetHistory(out int gsch_return_count, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceGetTrack40", ReplyAction="*")]
        string LC_ServiceGetTrack40(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceGetTrack40", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetTrack40(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetTrack40(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceGetTrack", ReplyAction="*")]
        string LC_ServiceGetTrack(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceGetTrack", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetTrack(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetTrack(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceGetOldChatLog", ReplyAction="*")]
        string LC_ServiceGetOldChatLog(out string at_temp_logonname, System.Guid authcode, int at_cid, int at_uid, int at_fromid, System.Guid at_chatid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceGetOldChatLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetOldChatLog(System.Guid authcode, int at_cid, int at_uid, int at_fromid, System.Guid at_chatid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetOldChatLog(out string at_temp_logonname, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ServiceGetOnlineUser", ReplyAction="*")]
        string LC_ServiceGetOnlineUser(System.Guid authcode, int gos_cid, int gos_uid, System.Guid gos_chatid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ServiceGetOnlineUser", ReplyAction="*")]
        System.IAsyncResult BeginLC_ServiceGetOnlineUser(System.Guid authcode, int gos_cid, int gos_uid, System.Guid gos_chatid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ServiceGetOnlineUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetChatLogData", ReplyAction="*")]
        string LC_MonitorGetChatLogData(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetChatLogData", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetChatLogData(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetChatLogData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetHistory", ReplyAction="*")]
        string LC_MonitorGetHistory(out int returncount, System.Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, System.DateTime gch_start, System.DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetHistory(System.Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, System.DateTime gch_start, System.DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetHistory(out int returncount, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetSatisfactionDetail", ReplyAction="*")]
        string LC_MonitorGetSatisfactionDetail(System.Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, System.DateTime gsd_start, System.DateTime gsd_end, bool gsd_iscount, string gsd_winkey);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetSatisfactionDetail", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetSatisfactionDetail(System.Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, System.DateTime gsd_start, System.DateTime gsd_end, bool gsd_iscount, string gsd_winkey, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetSatisfactionDetail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetTimeStats", ReplyAction="*")]
        string LC_MonitorGetTimeStats(System.Guid authcode, int gts_cid, int gts_uid, System.DateTime gts_start, System.DateTime gts_end, int gts_flogtype);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetTimeStats", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetTimeStats(System.Guid authcode, int gts_cid, int gts_uid, System.DateTime gts_start, System.DateTime gts_end, int gts_flogtype, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetTimeStats(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetLocationStatistics", ReplyAction="*")]
        string LC_MonitorGetLocationStatistics(System.Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetLocationStatistics", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetLocationStatistics(System.Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetLocationStatistics(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetSatisfaction", ReplyAction="*")]
        string LC_MonitorGetSatisfaction(System.Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetSatisfaction", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetSatisfaction(System.Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetSatisfaction(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetPerformance", ReplyAction="*")]
        string LC_MonitorGetPerformance(System.Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetPerformance", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetPerformance(System.Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetPerformance(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetChatLogs", ReplyAction="*")]
        string LC_MonitorGetChatLogs(System.Guid authcode, int gcl_cid, int gcl_uid, System.Guid gcl_chatsessionid, bool gcl_authorize);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetChatLogs", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetChatLogs(System.Guid authcode, int gcl_cid, int gcl_uid, System.Guid gcl_chatsessionid, bool gcl_authorize, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetChatLogs(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetChatList", ReplyAction="*")]
        string LC_MonitorGetChatList(System.Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetChatList", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetChatList(System.Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetChatList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_MonitorGetGroupUsers", ReplyAction="*")]
        string LC_MonitorGetGroupUsers(out string onlineusers, System.Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_MonitorGetGroupUsers", ReplyAction="*")]
        System.IAsyncResult BeginLC_MonitorGetGroupUsers(System.Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_MonitorGetGroupUsers(out string onlineusers, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetCompany", ReplyAction="*")]
        string LC_GetCompany(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetCompany", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetCompany(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetCompany(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SaveCompany", ReplyAction="*")]
        string LC_SaveCompany(System.Guid authcode, int sci_cid, int userid, string xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SaveCompany", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveCompany(System.Guid authcode, int sci_cid, int userid, string xml, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveCompany(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SaveRejectedIP", ReplyAction="*")]
        string LC_SaveRejectedIP(System.Guid authcode, int urip_cid, int urip_uid, string urip_iplist);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SaveRejectedIP", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveRejectedIP(System.Guid authcode, int urip_cid, int urip_uid, string urip_iplist, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveRejectedIP(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SaveRejectedWord", ReplyAction="*")]
        string LC_SaveRejectedWord(System.Guid authcode, int urw_cid, int urw_uid, string urw_word);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SaveRejectedWord", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveRejectedWord(System.Guid authcode, int urw_cid, int urw_uid, string urw_word, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveRejectedWord(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SaveSetting", ReplyAction="*")]
        string LC_SaveSetting(System.Guid authcode, int uss_cid, int uss_uid, string uss_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SaveSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveSetting(System.Guid authcode, int uss_cid, int uss_uid, string uss_xml, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SaveSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SavePageSetting", ReplyAction="*")]
        string LC_SavePageSetting(System.Guid authcode, int sps_cid, int sps_uid, string sps_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SavePageSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_SavePageSetting(System.Guid authcode, int sps_cid, int sps_uid, string sps_xml, System.AsyncCallback callback, object asyncState);
        
        string EndLC_SavePageSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetUsers", ReplyAction="*")]
        string LC_GetUsers(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetUsers", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUsers(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUsers(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SaveUser", ReplyAction="*")]
        bool LC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, System.Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, System.Data.DataSet uu_dataset);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SaveUser", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveUser(System.Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, System.Data.DataSet uu_dataset, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ChangePassWord", ReplyAction="*")]
        string LC_ChangePassWord(System.Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ChangePassWord", ReplyAction="*")]
        System.IAsyncResult BeginLC_ChangePassWord(System.Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord, System.AsyncCallback callback, object asyncState);
        
        string EndLC_ChangePassWord(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetGroups", ReplyAction="*")]
        string LC_GetGroups(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetGroups", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetGroups(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetGroups(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SaveGroup", ReplyAction="*")]
        bool LC_SaveGroup(out bool isnew, out string xml, System.Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SaveGroup", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveGroup(System.Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_SaveGroup(out bool isnew, out string xml, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_CheckKnowledge", ReplyAction="*")]
        bool LC_CheckKnowledge(System.Guid authcode, int cid, int uid, string idlist);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_CheckKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_CheckKnowledge(System.Guid authcode, int cid, int uid, string idlist, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_CheckKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetUncheckKnowledgeCount", ReplyAction="*")]
        int LC_GetUncheckKnowledgeCount(System.Guid authcode, int cid, int uid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetUncheckKnowledgeCount", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUncheckKnowledgeCount(System.Guid authcode, int cid, int uid, System.AsyncCallback callback, object asyncState);
        
        int EndLC_GetUncheckKnowledgeCount(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetUncheckKnowledge", ReplyAction="*")]
        string LC_GetUncheckKnowledge(System.Guid authcode, int gk_cid, int gk_uid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetUncheckKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUncheckKnowledge(System.Guid authcode, int gk_cid, int gk_uid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUncheckKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetKnowledge", ReplyAction="*")]
        string LC_GetKnowledge(System.Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, System.DateTime gk_starttime, System.DateTime gk_endtime, string gk_filter, string gk_keyword);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetKnowledge", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetKnowledge(System.Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, System.DateTime gk_starttime, System.DateTime gk_endtime, string gk_filter, string gk_keyword, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetKnowledge(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetKnowledgeMoveDirectory", ReplyAction="*")]
        string LC_GetKnowledgeMoveDirectory(System.Guid authcode, int gkdl_cid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetKnowledgeMoveDirectory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetKnowledgeMoveDirectory(System.Guid authcode, int gkdl_cid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetKnowledgeMoveDirectory(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetSystemLog", ReplyAction="*")]
        string LC_GetSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetSystemLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetSystemLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetMonitorSystemLog", ReplyAction="*")]
        string LC_GetMonitorSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetMonitorSystemLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetMonitorSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetMonitorSystemLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetSetting", ReplyAction="*")]
        string LC_GetSetting(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetSetting(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetDefaultSetting", ReplyAction="*")]
        string LC_GetDefaultSetting();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetDefaultSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetDefaultSetting(System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetDefaultSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetPageSetting", ReplyAction="*")]
        string LC_GetPageSetting(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetPageSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetPageSetting(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetPageSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetDefaultPageSetting", ReplyAction="*")]
        string LC_GetDefaultPageSetting();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetDefaultPageSetting", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetDefaultPageSetting(System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetDefaultPageSetting(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetRejectedWords", ReplyAction="*")]
        string LC_GetRejectedWords(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetRejectedWords", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetRejectedWords(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetRejectedWords(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetRejectedIPs", ReplyAction="*")]
        string LC_GetRejectedIPs(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetRejectedIPs", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetRejectedIPs(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetRejectedIPs(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_UploadFileByChat", ReplyAction="*")]
        int LC_UploadFileByChat(System.Guid authcode, int companyid, int userid, string xml);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_UploadFileByChat", ReplyAction="*")]
        System.IAsyncResult BeginLC_UploadFileByChat(System.Guid authcode, int companyid, int userid, string xml, System.AsyncCallback callback, object asyncState);
        
        int EndLC_UploadFileByChat(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetUserChat", ReplyAction="*")]
        string LC_GetUserChat(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetUserChat", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUserChat(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUserChat(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetUserChatLog", ReplyAction="*")]
        string LC_GetUserChatLog(System.Guid authcode, int companyid, int userid, System.Guid chatid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetUserChatLog", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetUserChatLog(System.Guid authcode, int companyid, int userid, System.Guid chatid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetUserChatLog(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetCompanyNews", ReplyAction="*")]
        string LC_GetCompanyNews(System.Guid authcode, int companyid, int userid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetCompanyNews(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_AddOrEditCompanyNews", ReplyAction="*")]
        bool LC_AddOrEditCompanyNews(System.Guid authcode, bool isNew, int companyid, int autouserid, System.Guid newsid, string title, string url);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_AddOrEditCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_AddOrEditCompanyNews(System.Guid authcode, bool isNew, int companyid, int autouserid, System.Guid newsid, string title, string url, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_AddOrEditCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_DeleteCompanyNews", ReplyAction="*")]
        bool LC_DeleteCompanyNews(System.Guid authcode, int companyid, int autouserid, System.Guid newsid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_DeleteCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_DeleteCompanyNews(System.Guid authcode, int companyid, int autouserid, System.Guid newsid, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_DeleteCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_ClearCompanyNews", ReplyAction="*")]
        bool LC_ClearCompanyNews(System.Guid authcode, int companyid, int autouserid);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_ClearCompanyNews", ReplyAction="*")]
        System.IAsyncResult BeginLC_ClearCompanyNews(System.Guid authcode, int companyid, int autouserid, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_ClearCompanyNews(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetMessageInfoById", ReplyAction="*")]
        string LC_GetMessageInfoById(System.Guid authcode, int companyid, int userid, System.Guid messageId);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetMessageInfoById", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetMessageInfoById(System.Guid authcode, int companyid, int userid, System.Guid messageId, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetMessageInfoById(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_SaveVisitorCard", ReplyAction="*")]
        bool LC_SaveVisitorCard(out bool isNew, out string returnInfo, System.Guid authcode, int companyid, int autouserid, string email, string initEmail, System.Guid visitorcardid, System.Data.DataSet vc_dataset);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_SaveVisitorCard", ReplyAction="*")]
        System.IAsyncResult BeginLC_SaveVisitorCard(System.Guid authcode, int companyid, int autouserid, string email, string initEmail, System.Guid visitorcardid, System.Data.DataSet vc_dataset, System.AsyncCallback callback, object asyncState);
        
        bool EndLC_SaveVisitorCard(out bool isNew, out string returnInfo, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetVisitorCard", ReplyAction="*")]
        string LC_GetVisitorCard(System.Guid authcode, int companyid, int userid, string email);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetVisitorCard", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetVisitorCard(System.Guid authcode, int companyid, int userid, string email, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetVisitorCard(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetVisitorHistory", ReplyAction="*")]
        string LC_GetVisitorHistory(out int rowcount, System.Guid authcode, int companyid, int userid, System.Guid visitorcardId, int pagesize, int currentpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetVisitorHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetVisitorHistory(System.Guid authcode, int companyid, int userid, System.Guid visitorcardId, int pagesize, int currentpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetVisitorHistory(out int rowcount, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetVisitorChatHistory", ReplyAction="*")]
        string LC_GetVisitorChatHistory(out int rowcount, System.Guid authcode, int companyid, int userid, System.Guid visitorcardid, int pagesize, int currentpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetVisitorChatHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetVisitorChatHistory(System.Guid authcode, int companyid, int userid, System.Guid visitorcardid, int pagesize, int currentpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetVisitorChatHistory(out int rowcount, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetChatHistoryByVisitorAndService", ReplyAction="*")]
        string LC_GetChatHistoryByVisitorAndService(out int gsch_return_count, System.Guid authcode, System.Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetChatHistoryByVisitorAndService", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetChatHistoryByVisitorAndService(System.Guid authcode, System.Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage, System.AsyncCallback callback, object asyncState);
        
        string EndLC_GetChatHistoryByVisitorAndService(out int gsch_return_count, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/DeleteChatHistory", ReplyAction="*")]
        bool DeleteChatHistory(System.Guid authcode, int companyid, int userid, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/DeleteChatHistory", ReplyAction="*")]
        System.IAsyncResult BeginDeleteChatHistory(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState);
        
        bool EndDeleteChatHistory(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/DeleteOfflineMessage", ReplyAction="*")]
        bool DeleteOfflineMessage(System.Guid authcode, int companyid, int userid, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/DeleteOfflineMessage", ReplyAction="*")]
        System.IAsyncResult BeginDeleteOfflineMessage(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState);
        
        bool EndDeleteOfflineMessage(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/LC_GetChatSessionHistory", ReplyAction="*")]
        System.Data.DataSet LC_GetChatSessionHistory(System.Guid authcode, int companyid, int userid, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/LC_GetChatSessionHistory", ReplyAction="*")]
        System.IAsyncResult BeginLC_GetChatSessionHistory(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState);
        
        System.Data.DataSet EndLC_GetChatSessionHistory(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lc.elratra.com/DeleteSystemLog", ReplyAction="*")]
        int DeleteSystemLog(System.Guid authcode, int companyid, int userid, int deltype, string condition);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.lc.elratra.com/DeleteSystemLog", ReplyAction="*")]
        System.IAsyncResult BeginDeleteSystemLog(System.Guid authcode, int companyid, int userid, int deltype, string condition, System.AsyncCallback callback, object asyncState);
        
        int EndDeleteSystemLog(System.IAsyncResult result);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class LiveChatServiceSoapClient : System.ServiceModel.ClientBase<LiveChat.UserControls.LCUserService.LiveChatServiceSoap>, LiveChatServiceSoap {
        
        public LiveChatServiceSoapClient() {
        }
        
        public LiveChatServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LiveChatServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LiveChatServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LiveChatServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void LC_SendToServer(System.Guid authcode, int companyid, int userid, string message) {
            base.Channel.LC_SendToServer(authcode, companyid, userid, message);
        }
        
        public System.IAsyncResult BeginLC_SendToServer(System.Guid authcode, int companyid, int userid, string message, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SendToServer(authcode, companyid, userid, message, callback, asyncState);
        }
        
        public void EndLC_SendToServer(System.IAsyncResult result) {
            base.Channel.EndLC_SendToServer(result);
        }
        
        public string LC_GetServiceChatingList(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetServiceChatingList(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetServiceChatingList(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetServiceChatingList(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetServiceChatingList(System.IAsyncResult result) {
            return base.Channel.EndLC_GetServiceChatingList(result);
        }
        
        public string LC_GetOfflineMessageLocker(System.Guid authcode, int companyid, int userid, System.Guid messageid, bool islockoperation) {
            return base.Channel.LC_GetOfflineMessageLocker(authcode, companyid, userid, messageid, islockoperation);
        }
        
        public System.IAsyncResult BeginLC_GetOfflineMessageLocker(System.Guid authcode, int companyid, int userid, System.Guid messageid, bool islockoperation, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetOfflineMessageLocker(authcode, companyid, userid, messageid, islockoperation, callback, asyncState);
        }
        
        public string EndLC_GetOfflineMessageLocker(System.IAsyncResult result) {
            return base.Channel.EndLC_GetOfflineMessageLocker(result);
        }
        
        public string LC_GetSpecifiedVisitor(System.Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid) {
            return base.Channel.LC_GetSpecifiedVisitor(authcode, GetSpecifiedVisitor_Cid, userid, visitorid);
        }
        
        public System.IAsyncResult BeginLC_GetSpecifiedVisitor(System.Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetSpecifiedVisitor(authcode, GetSpecifiedVisitor_Cid, userid, visitorid, callback, asyncState);
        }
        
        public string EndLC_GetSpecifiedVisitor(System.IAsyncResult result) {
            return base.Channel.EndLC_GetSpecifiedVisitor(result);
        }
        
        public bool LC_ServiceSendMessage(System.Guid authcode, int companyid, int userid, bool isAutoReply, string sourcemessage) {
            return base.Channel.LC_ServiceSendMessage(authcode, companyid, userid, isAutoReply, sourcemessage);
        }
        
        public System.IAsyncResult BeginLC_ServiceSendMessage(System.Guid authcode, int companyid, int userid, bool isAutoReply, string sourcemessage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceSendMessage(authcode, companyid, userid, isAutoReply, sourcemessage, callback, asyncState);
        }
        
        public bool EndLC_ServiceSendMessage(System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceSendMessage(result);
        }
        
        public bool LC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, System.Guid authcode, int sk_cid, int sk_uid, string sk_xml) {
            return base.Channel.LC_ServiceSubmitKnowledge(out sk_errot, out sk_operat, authcode, sk_cid, sk_uid, sk_xml);
        }
        
        public System.IAsyncResult BeginLC_ServiceSubmitKnowledge(System.Guid authcode, int sk_cid, int sk_uid, string sk_xml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceSubmitKnowledge(authcode, sk_cid, sk_uid, sk_xml, callback, asyncState);
        }
        
        public bool EndLC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceSubmitKnowledge(out sk_errot, out sk_operat, result);
        }
        
        public bool LC_ServiceUpdateKnowledge(System.Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate) {
            return base.Channel.LC_ServiceUpdateKnowledge(authcode, companyid, autouserid, knowledgeid, blnUpdate);
        }
        
        public System.IAsyncResult BeginLC_ServiceUpdateKnowledge(System.Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceUpdateKnowledge(authcode, companyid, autouserid, knowledgeid, blnUpdate, callback, asyncState);
        }
        
        public bool EndLC_ServiceUpdateKnowledge(System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceUpdateKnowledge(result);
        }
        
        public void LC_ServiceStartChat(System.Guid authcode, int companyid, int userid, string str) {
            base.Channel.LC_ServiceStartChat(authcode, companyid, userid, str);
        }
        
        public System.IAsyncResult BeginLC_ServiceStartChat(System.Guid authcode, int companyid, int userid, string str, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceStartChat(authcode, companyid, userid, str, callback, asyncState);
        }
        
        public void EndLC_ServiceStartChat(System.IAsyncResult result) {
            base.Channel.EndLC_ServiceStartChat(result);
        }
        
        public string LC_ServiceGetChatLog(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid) {
            return base.Channel.LC_ServiceGetChatLog(authcode, gcld_cid, gcld_uid, gcld_sessionid);
        }
        
        public System.IAsyncResult BeginLC_ServiceGetChatLog(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceGetChatLog(authcode, gcld_cid, gcld_uid, gcld_sessionid, callback, asyncState);
        }
        
        public string EndLC_ServiceGetChatLog(System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceGetChatLog(result);
        }
        
        public string LC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, System.Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage) {
            return base.Channel.LC_ServiceGetOfflineMessage(out _recordcount, out _pagecount, authcode, _companyid, _userid, _pagesize, _currentpage);
        }
        
        public System.IAsyncResult BeginLC_ServiceGetOfflineMessage(System.Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceGetOfflineMessage(authcode, _companyid, _userid, _pagesize, _currentpage, callback, asyncState);
        }
        
        public string EndLC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceGetOfflineMessage(out _recordcount, out _pagecount, result);
        }
        
        public string LC_ServiceGetHistory(out int gsch_return_count, System.Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage) {
            return base.Channel.LC_ServiceGetHistory(out gsch_return_count, authcode, gsch_cid, gsch_uid, gsch_ip, gsch_name, gsch_chatid, gsch_start, gsch_end, gsch_pagesize, gsch_curpage);
        }
        
        public System.IAsyncResult BeginLC_ServiceGetHistory(System.Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceGetHistory(authcode, gsch_cid, gsch_uid, gsch_ip, gsch_name, gsch_chatid, gsch_start, gsch_end, gsch_pagesize, gsch_curpage, callback, asyncState);
        }
        
        public string EndLC_ServiceGetHistory(out int gsch_return_count, System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceGetHistory(out gsch_return_count, result);
        }
        
        public string LC_ServiceGetTrack40(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount) {
            return base.Channel.LC_ServiceGetTrack40(authcode, gt_cid, gt_uid, gt_vidstr, gt_mycount);
        }
        
        public System.IAsyncResult BeginLC_ServiceGetTrack40(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceGetTrack40(authcode, gt_cid, gt_uid, gt_vidstr, gt_mycount, callback, asyncState);
        }
        
        public string EndLC_ServiceGetTrack40(System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceGetTrack40(result);
        }
        
        public string LC_ServiceGetTrack(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount) {
            return base.Channel.LC_ServiceGetTrack(authcode, gt_cid, gt_uid, gt_vidstr, gt_mycount);
        }
        
        public System.IAsyncResult BeginLC_ServiceGetTrack(System.Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceGetTrack(authcode, gt_cid, gt_uid, gt_vidstr, gt_mycount, callback, asyncState);
        }
        
        public string EndLC_ServiceGetTrack(System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceGetTrack(result);
        }
        
        public string LC_ServiceGetOldChatLog(out string at_temp_logonname, System.Guid authcode, int at_cid, int at_uid, int at_fromid, System.Guid at_chatid) {
            return base.Channel.LC_ServiceGetOldChatLog(out at_temp_logonname, authcode, at_cid, at_uid, at_fromid, at_chatid);
        }
        
        public System.IAsyncResult BeginLC_ServiceGetOldChatLog(System.Guid authcode, int at_cid, int at_uid, int at_fromid, System.Guid at_chatid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceGetOldChatLog(authcode, at_cid, at_uid, at_fromid, at_chatid, callback, asyncState);
        }
        
        public string EndLC_ServiceGetOldChatLog(out string at_temp_logonname, System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceGetOldChatLog(out at_temp_logonname, result);
        }
        
        public string LC_ServiceGetOnlineUser(System.Guid authcode, int gos_cid, int gos_uid, System.Guid gos_chatid) {
            return base.Channel.LC_ServiceGetOnlineUser(authcode, gos_cid, gos_uid, gos_chatid);
        }
        
        public System.IAsyncResult BeginLC_ServiceGetOnlineUser(System.Guid authcode, int gos_cid, int gos_uid, System.Guid gos_chatid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ServiceGetOnlineUser(authcode, gos_cid, gos_uid, gos_chatid, callback, asyncState);
        }
        
        public string EndLC_ServiceGetOnlineUser(System.IAsyncResult result) {
            return base.Channel.EndLC_ServiceGetOnlineUser(result);
        }
        
        public string LC_MonitorGetChatLogData(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid) {
            return base.Channel.LC_MonitorGetChatLogData(authcode, gcld_cid, gcld_uid, gcld_sessionid);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetChatLogData(System.Guid authcode, int gcld_cid, int gcld_uid, System.Guid gcld_sessionid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetChatLogData(authcode, gcld_cid, gcld_uid, gcld_sessionid, callback, asyncState);
        }
        
        public string EndLC_MonitorGetChatLogData(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetChatLogData(result);
        }
        
        public string LC_MonitorGetHistory(out int returncount, System.Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, System.DateTime gch_start, System.DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage) {
            return base.Channel.LC_MonitorGetHistory(out returncount, authcode, gch_cid, gch_uid, gch_column, gch_value, gch_start, gch_end, gch_isPrecise, gch_pagesize, gch_curpage);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetHistory(System.Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, System.DateTime gch_start, System.DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetHistory(authcode, gch_cid, gch_uid, gch_column, gch_value, gch_start, gch_end, gch_isPrecise, gch_pagesize, gch_curpage, callback, asyncState);
        }
        
        public string EndLC_MonitorGetHistory(out int returncount, System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetHistory(out returncount, result);
        }
        
        public string LC_MonitorGetSatisfactionDetail(System.Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, System.DateTime gsd_start, System.DateTime gsd_end, bool gsd_iscount, string gsd_winkey) {
            return base.Channel.LC_MonitorGetSatisfactionDetail(authcode, gsd_cid, gsd_uid, gsd_forid, gsd_start, gsd_end, gsd_iscount, gsd_winkey);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetSatisfactionDetail(System.Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, System.DateTime gsd_start, System.DateTime gsd_end, bool gsd_iscount, string gsd_winkey, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetSatisfactionDetail(authcode, gsd_cid, gsd_uid, gsd_forid, gsd_start, gsd_end, gsd_iscount, gsd_winkey, callback, asyncState);
        }
        
        public string EndLC_MonitorGetSatisfactionDetail(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetSatisfactionDetail(result);
        }
        
        public string LC_MonitorGetTimeStats(System.Guid authcode, int gts_cid, int gts_uid, System.DateTime gts_start, System.DateTime gts_end, int gts_flogtype) {
            return base.Channel.LC_MonitorGetTimeStats(authcode, gts_cid, gts_uid, gts_start, gts_end, gts_flogtype);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetTimeStats(System.Guid authcode, int gts_cid, int gts_uid, System.DateTime gts_start, System.DateTime gts_end, int gts_flogtype, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetTimeStats(authcode, gts_cid, gts_uid, gts_start, gts_end, gts_flogtype, callback, asyncState);
        }
        
        public string EndLC_MonitorGetTimeStats(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetTimeStats(result);
        }
        
        public string LC_MonitorGetLocationStatistics(System.Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage) {
            return base.Channel.LC_MonitorGetLocationStatistics(authcode, gls_cid, gls_uid, gls_pagesize, gls_curpage);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetLocationStatistics(System.Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetLocationStatistics(authcode, gls_cid, gls_uid, gls_pagesize, gls_curpage, callback, asyncState);
        }
        
        public string EndLC_MonitorGetLocationStatistics(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetLocationStatistics(result);
        }
        
        public string LC_MonitorGetSatisfaction(System.Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count) {
            return base.Channel.LC_MonitorGetSatisfaction(authcode, gs_cid, gs_uid, gs_foruserid, gs_year, gs_month, gs_day, gs_tomonth, gs_today, gs_count);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetSatisfaction(System.Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetSatisfaction(authcode, gs_cid, gs_uid, gs_foruserid, gs_year, gs_month, gs_day, gs_tomonth, gs_today, gs_count, callback, asyncState);
        }
        
        public string EndLC_MonitorGetSatisfaction(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetSatisfaction(result);
        }
        
        public string LC_MonitorGetPerformance(System.Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count) {
            return base.Channel.LC_MonitorGetPerformance(authcode, gp_cid, gp_uid, gp_foruserid, gp_year, gp_month, gp_day, gp_tomonth, gp_today, gp_count);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetPerformance(System.Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetPerformance(authcode, gp_cid, gp_uid, gp_foruserid, gp_year, gp_month, gp_day, gp_tomonth, gp_today, gp_count, callback, asyncState);
        }
        
        public string EndLC_MonitorGetPerformance(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetPerformance(result);
        }
        
        public string LC_MonitorGetChatLogs(System.Guid authcode, int gcl_cid, int gcl_uid, System.Guid gcl_chatsessionid, bool gcl_authorize) {
            return base.Channel.LC_MonitorGetChatLogs(authcode, gcl_cid, gcl_uid, gcl_chatsessionid, gcl_authorize);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetChatLogs(System.Guid authcode, int gcl_cid, int gcl_uid, System.Guid gcl_chatsessionid, bool gcl_authorize, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetChatLogs(authcode, gcl_cid, gcl_uid, gcl_chatsessionid, gcl_authorize, callback, asyncState);
        }
        
        public string EndLC_MonitorGetChatLogs(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetChatLogs(result);
        }
        
        public string LC_MonitorGetChatList(System.Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid) {
            return base.Channel.LC_MonitorGetChatList(authcode, mguc_cid, mguc_uid, mguc_sid);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetChatList(System.Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetChatList(authcode, mguc_cid, mguc_uid, mguc_sid, callback, asyncState);
        }
        
        public string EndLC_MonitorGetChatList(System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetChatList(result);
        }
        
        public string LC_MonitorGetGroupUsers(out string onlineusers, System.Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid) {
            return base.Channel.LC_MonitorGetGroupUsers(out onlineusers, authcode, mggu_cid, mggu_uid, mggu_gid);
        }
        
        public System.IAsyncResult BeginLC_MonitorGetGroupUsers(System.Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_MonitorGetGroupUsers(authcode, mggu_cid, mggu_uid, mggu_gid, callback, asyncState);
        }
        
        public string EndLC_MonitorGetGroupUsers(out string onlineusers, System.IAsyncResult result) {
            return base.Channel.EndLC_MonitorGetGroupUsers(out onlineusers, result);
        }
        
        public string LC_GetCompany(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetCompany(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetCompany(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetCompany(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetCompany(System.IAsyncResult result) {
            return base.Channel.EndLC_GetCompany(result);
        }
        
        public string LC_SaveCompany(System.Guid authcode, int sci_cid, int userid, string xml) {
            return base.Channel.LC_SaveCompany(authcode, sci_cid, userid, xml);
        }
        
        public System.IAsyncResult BeginLC_SaveCompany(System.Guid authcode, int sci_cid, int userid, string xml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SaveCompany(authcode, sci_cid, userid, xml, callback, asyncState);
        }
        
        public string EndLC_SaveCompany(System.IAsyncResult result) {
            return base.Channel.EndLC_SaveCompany(result);
        }
        
        public string LC_SaveRejectedIP(System.Guid authcode, int urip_cid, int urip_uid, string urip_iplist) {
            return base.Channel.LC_SaveRejectedIP(authcode, urip_cid, urip_uid, urip_iplist);
        }
        
        public System.IAsyncResult BeginLC_SaveRejectedIP(System.Guid authcode, int urip_cid, int urip_uid, string urip_iplist, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SaveRejectedIP(authcode, urip_cid, urip_uid, urip_iplist, callback, asyncState);
        }
        
        public string EndLC_SaveRejectedIP(System.IAsyncResult result) {
            return base.Channel.EndLC_SaveRejectedIP(result);
        }
        
        public string LC_SaveRejectedWord(System.Guid authcode, int urw_cid, int urw_uid, string urw_word) {
            return base.Channel.LC_SaveRejectedWord(authcode, urw_cid, urw_uid, urw_word);
        }
        
        public System.IAsyncResult BeginLC_SaveRejectedWord(System.Guid authcode, int urw_cid, int urw_uid, string urw_word, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SaveRejectedWord(authcode, urw_cid, urw_uid, urw_word, callback, asyncState);
        }
        
        public string EndLC_SaveRejectedWord(System.IAsyncResult result) {
            return base.Channel.EndLC_SaveRejectedWord(result);
        }
        
        public string LC_SaveSetting(System.Guid authcode, int uss_cid, int uss_uid, string uss_xml) {
            return base.Channel.LC_SaveSetting(authcode, uss_cid, uss_uid, uss_xml);
        }
        
        public System.IAsyncResult BeginLC_SaveSetting(System.Guid authcode, int uss_cid, int uss_uid, string uss_xml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SaveSetting(authcode, uss_cid, uss_uid, uss_xml, callback, asyncState);
        }
        
        public string EndLC_SaveSetting(System.IAsyncResult result) {
            return base.Channel.EndLC_SaveSetting(result);
        }
        
        public string LC_SavePageSetting(System.Guid authcode, int sps_cid, int sps_uid, string sps_xml) {
            return base.Channel.LC_SavePageSetting(authcode, sps_cid, sps_uid, sps_xml);
        }
        
        public System.IAsyncResult BeginLC_SavePageSetting(System.Guid authcode, int sps_cid, int sps_uid, string sps_xml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SavePageSetting(authcode, sps_cid, sps_uid, sps_xml, callback, asyncState);
        }
        
        public string EndLC_SavePageSetting(System.IAsyncResult result) {
            return base.Channel.EndLC_SavePageSetting(result);
        }
        
        public string LC_GetUsers(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetUsers(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetUsers(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetUsers(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetUsers(System.IAsyncResult result) {
            return base.Channel.EndLC_GetUsers(result);
        }
        
        public bool LC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, System.Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, System.Data.DataSet uu_dataset) {
            return base.Channel.LC_SaveUser(out isNew, out returnInfo, out newuserid, authcode, uu_cid, uu_uid, uu_modiuid, uu_dataset);
        }
        
        public System.IAsyncResult BeginLC_SaveUser(System.Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, System.Data.DataSet uu_dataset, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SaveUser(authcode, uu_cid, uu_uid, uu_modiuid, uu_dataset, callback, asyncState);
        }
        
        public bool EndLC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, System.IAsyncResult result) {
            return base.Channel.EndLC_SaveUser(out isNew, out returnInfo, out newuserid, result);
        }
        
        public string LC_ChangePassWord(System.Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord) {
            return base.Channel.LC_ChangePassWord(authcode, companyid, userid, oldPassWord, newPassWord);
        }
        
        public System.IAsyncResult BeginLC_ChangePassWord(System.Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ChangePassWord(authcode, companyid, userid, oldPassWord, newPassWord, callback, asyncState);
        }
        
        public string EndLC_ChangePassWord(System.IAsyncResult result) {
            return base.Channel.EndLC_ChangePassWord(result);
        }
        
        public string LC_GetGroups(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetGroups(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetGroups(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetGroups(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetGroups(System.IAsyncResult result) {
            return base.Channel.EndLC_GetGroups(result);
        }
        
        public bool LC_SaveGroup(out bool isnew, out string xml, System.Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml) {
            return base.Channel.LC_SaveGroup(out isnew, out xml, authcode, ug_cid, ug_uid, ug_gid, ug_xml);
        }
        
        public System.IAsyncResult BeginLC_SaveGroup(System.Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SaveGroup(authcode, ug_cid, ug_uid, ug_gid, ug_xml, callback, asyncState);
        }
        
        public bool EndLC_SaveGroup(out bool isnew, out string xml, System.IAsyncResult result) {
            return base.Channel.EndLC_SaveGroup(out isnew, out xml, result);
        }
        
        public bool LC_CheckKnowledge(System.Guid authcode, int cid, int uid, string idlist) {
            return base.Channel.LC_CheckKnowledge(authcode, cid, uid, idlist);
        }
        
        public System.IAsyncResult BeginLC_CheckKnowledge(System.Guid authcode, int cid, int uid, string idlist, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_CheckKnowledge(authcode, cid, uid, idlist, callback, asyncState);
        }
        
        public bool EndLC_CheckKnowledge(System.IAsyncResult result) {
            return base.Channel.EndLC_CheckKnowledge(result);
        }
        
        public int LC_GetUncheckKnowledgeCount(System.Guid authcode, int cid, int uid) {
            return base.Channel.LC_GetUncheckKnowledgeCount(authcode, cid, uid);
        }
        
        public System.IAsyncResult BeginLC_GetUncheckKnowledgeCount(System.Guid authcode, int cid, int uid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetUncheckKnowledgeCount(authcode, cid, uid, callback, asyncState);
        }
        
        public int EndLC_GetUncheckKnowledgeCount(System.IAsyncResult result) {
            return base.Channel.EndLC_GetUncheckKnowledgeCount(result);
        }
        
        public string LC_GetUncheckKnowledge(System.Guid authcode, int gk_cid, int gk_uid) {
            return base.Channel.LC_GetUncheckKnowledge(authcode, gk_cid, gk_uid);
        }
        
        public System.IAsyncResult BeginLC_GetUncheckKnowledge(System.Guid authcode, int gk_cid, int gk_uid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetUncheckKnowledge(authcode, gk_cid, gk_uid, callback, asyncState);
        }
        
        public string EndLC_GetUncheckKnowledge(System.IAsyncResult result) {
            return base.Channel.EndLC_GetUncheckKnowledge(result);
        }
        
        public string LC_GetKnowledge(System.Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, System.DateTime gk_starttime, System.DateTime gk_endtime, string gk_filter, string gk_keyword) {
            return base.Channel.LC_GetKnowledge(authcode, gk_cid, gk_uid, gk_did, gk_issearch, gk_starttime, gk_endtime, gk_filter, gk_keyword);
        }
        
        public System.IAsyncResult BeginLC_GetKnowledge(System.Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, System.DateTime gk_starttime, System.DateTime gk_endtime, string gk_filter, string gk_keyword, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetKnowledge(authcode, gk_cid, gk_uid, gk_did, gk_issearch, gk_starttime, gk_endtime, gk_filter, gk_keyword, callback, asyncState);
        }
        
        public string EndLC_GetKnowledge(System.IAsyncResult result) {
            return base.Channel.EndLC_GetKnowledge(result);
        }
        
        public string LC_GetKnowledgeMoveDirectory(System.Guid authcode, int gkdl_cid, int userid) {
            return base.Channel.LC_GetKnowledgeMoveDirectory(authcode, gkdl_cid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetKnowledgeMoveDirectory(System.Guid authcode, int gkdl_cid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetKnowledgeMoveDirectory(authcode, gkdl_cid, userid, callback, asyncState);
        }
        
        public string EndLC_GetKnowledgeMoveDirectory(System.IAsyncResult result) {
            return base.Channel.EndLC_GetKnowledgeMoveDirectory(result);
        }
        
        public string LC_GetSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword) {
            return base.Channel.LC_GetSystemLog(authcode, gsl_cid, gsl_uid, gsl_forExport, gsl_pagesize, gsl_curpage, gsl_starttime, gsl_endtime, gsl_filter, gsl_keyword);
        }
        
        public System.IAsyncResult BeginLC_GetSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetSystemLog(authcode, gsl_cid, gsl_uid, gsl_forExport, gsl_pagesize, gsl_curpage, gsl_starttime, gsl_endtime, gsl_filter, gsl_keyword, callback, asyncState);
        }
        
        public string EndLC_GetSystemLog(System.IAsyncResult result) {
            return base.Channel.EndLC_GetSystemLog(result);
        }
        
        public string LC_GetMonitorSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword) {
            return base.Channel.LC_GetMonitorSystemLog(authcode, gsl_cid, gsl_uid, gsl_forExport, gsl_pagesize, gsl_curpage, gsl_starttime, gsl_endtime, gsl_filter, gsl_keyword);
        }
        
        public System.IAsyncResult BeginLC_GetMonitorSystemLog(System.Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, System.DateTime gsl_starttime, System.DateTime gsl_endtime, string gsl_filter, string gsl_keyword, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetMonitorSystemLog(authcode, gsl_cid, gsl_uid, gsl_forExport, gsl_pagesize, gsl_curpage, gsl_starttime, gsl_endtime, gsl_filter, gsl_keyword, callback, asyncState);
        }
        
        public string EndLC_GetMonitorSystemLog(System.IAsyncResult result) {
            return base.Channel.EndLC_GetMonitorSystemLog(result);
        }
        
        public string LC_GetSetting(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetSetting(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetSetting(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetSetting(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetSetting(System.IAsyncResult result) {
            return base.Channel.EndLC_GetSetting(result);
        }
        
        public string LC_GetDefaultSetting() {
            return base.Channel.LC_GetDefaultSetting();
        }
        
        public System.IAsyncResult BeginLC_GetDefaultSetting(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetDefaultSetting(callback, asyncState);
        }
        
        public string EndLC_GetDefaultSetting(System.IAsyncResult result) {
            return base.Channel.EndLC_GetDefaultSetting(result);
        }
        
        public string LC_GetPageSetting(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetPageSetting(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetPageSetting(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetPageSetting(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetPageSetting(System.IAsyncResult result) {
            return base.Channel.EndLC_GetPageSetting(result);
        }
        
        public string LC_GetDefaultPageSetting() {
            return base.Channel.LC_GetDefaultPageSetting();
        }
        
        public System.IAsyncResult BeginLC_GetDefaultPageSetting(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetDefaultPageSetting(callback, asyncState);
        }
        
        public string EndLC_GetDefaultPageSetting(System.IAsyncResult result) {
            return base.Channel.EndLC_GetDefaultPageSetting(result);
        }
        
        public string LC_GetRejectedWords(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetRejectedWords(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetRejectedWords(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetRejectedWords(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetRejectedWords(System.IAsyncResult result) {
            return base.Channel.EndLC_GetRejectedWords(result);
        }
        
        public string LC_GetRejectedIPs(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetRejectedIPs(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetRejectedIPs(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetRejectedIPs(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetRejectedIPs(System.IAsyncResult result) {
            return base.Channel.EndLC_GetRejectedIPs(result);
        }
        
        public int LC_UploadFileByChat(System.Guid authcode, int companyid, int userid, string xml) {
            return base.Channel.LC_UploadFileByChat(authcode, companyid, userid, xml);
        }
        
        public System.IAsyncResult BeginLC_UploadFileByChat(System.Guid authcode, int companyid, int userid, string xml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_UploadFileByChat(authcode, companyid, userid, xml, callback, asyncState);
        }
        
        public int EndLC_UploadFileByChat(System.IAsyncResult result) {
            return base.Channel.EndLC_UploadFileByChat(result);
        }
        
        public string LC_GetUserChat(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetUserChat(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetUserChat(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetUserChat(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetUserChat(System.IAsyncResult result) {
            return base.Channel.EndLC_GetUserChat(result);
        }
        
        public string LC_GetUserChatLog(System.Guid authcode, int companyid, int userid, System.Guid chatid) {
            return base.Channel.LC_GetUserChatLog(authcode, companyid, userid, chatid);
        }
        
        public System.IAsyncResult BeginLC_GetUserChatLog(System.Guid authcode, int companyid, int userid, System.Guid chatid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetUserChatLog(authcode, companyid, userid, chatid, callback, asyncState);
        }
        
        public string EndLC_GetUserChatLog(System.IAsyncResult result) {
            return base.Channel.EndLC_GetUserChatLog(result);
        }
        
        public string LC_GetCompanyNews(System.Guid authcode, int companyid, int userid) {
            return base.Channel.LC_GetCompanyNews(authcode, companyid, userid);
        }
        
        public System.IAsyncResult BeginLC_GetCompanyNews(System.Guid authcode, int companyid, int userid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetCompanyNews(authcode, companyid, userid, callback, asyncState);
        }
        
        public string EndLC_GetCompanyNews(System.IAsyncResult result) {
            return base.Channel.EndLC_GetCompanyNews(result);
        }
        
        public bool LC_AddOrEditCompanyNews(System.Guid authcode, bool isNew, int companyid, int autouserid, System.Guid newsid, string title, string url) {
            return base.Channel.LC_AddOrEditCompanyNews(authcode, isNew, companyid, autouserid, newsid, title, url);
        }
        
        public System.IAsyncResult BeginLC_AddOrEditCompanyNews(System.Guid authcode, bool isNew, int companyid, int autouserid, System.Guid newsid, string title, string url, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_AddOrEditCompanyNews(authcode, isNew, companyid, autouserid, newsid, title, url, callback, asyncState);
        }
        
        public bool EndLC_AddOrEditCompanyNews(System.IAsyncResult result) {
            return base.Channel.EndLC_AddOrEditCompanyNews(result);
        }
        
        public bool LC_DeleteCompanyNews(System.Guid authcode, int companyid, int autouserid, System.Guid newsid) {
            return base.Channel.LC_DeleteCompanyNews(authcode, companyid, autouserid, newsid);
        }
        
        public System.IAsyncResult BeginLC_DeleteCompanyNews(System.Guid authcode, int companyid, int autouserid, System.Guid newsid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_DeleteCompanyNews(authcode, companyid, autouserid, newsid, callback, asyncState);
        }
        
        public bool EndLC_DeleteCompanyNews(System.IAsyncResult result) {
            return base.Channel.EndLC_DeleteCompanyNews(result);
        }
        
        public bool LC_ClearCompanyNews(System.Guid authcode, int companyid, int autouserid) {
            return base.Channel.LC_ClearCompanyNews(authcode, companyid, autouserid);
        }
        
        public System.IAsyncResult BeginLC_ClearCompanyNews(System.Guid authcode, int companyid, int autouserid, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_ClearCompanyNews(authcode, companyid, autouserid, callback, asyncState);
        }
        
        public bool EndLC_ClearCompanyNews(System.IAsyncResult result) {
            return base.Channel.EndLC_ClearCompanyNews(result);
        }
        
        public string LC_GetMessageInfoById(System.Guid authcode, int companyid, int userid, System.Guid messageId) {
            return base.Channel.LC_GetMessageInfoById(authcode, companyid, userid, messageId);
        }
        
        public System.IAsyncResult BeginLC_GetMessageInfoById(System.Guid authcode, int companyid, int userid, System.Guid messageId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetMessageInfoById(authcode, companyid, userid, messageId, callback, asyncState);
        }
        
        public string EndLC_GetMessageInfoById(System.IAsyncResult result) {
            return base.Channel.EndLC_GetMessageInfoById(result);
        }
        
        public bool LC_SaveVisitorCard(out bool isNew, out string returnInfo, System.Guid authcode, int companyid, int autouserid, string email, string initEmail, System.Guid visitorcardid, System.Data.DataSet vc_dataset) {
            return base.Channel.LC_SaveVisitorCard(out isNew, out returnInfo, authcode, companyid, autouserid, email, initEmail, visitorcardid, vc_dataset);
        }
        
        public System.IAsyncResult BeginLC_SaveVisitorCard(System.Guid authcode, int companyid, int autouserid, string email, string initEmail, System.Guid visitorcardid, System.Data.DataSet vc_dataset, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_SaveVisitorCard(authcode, companyid, autouserid, email, initEmail, visitorcardid, vc_dataset, callback, asyncState);
        }
        
        public bool EndLC_SaveVisitorCard(out bool isNew, out string returnInfo, System.IAsyncResult result) {
            return base.Channel.EndLC_SaveVisitorCard(out isNew, out returnInfo, result);
        }
        
        public string LC_GetVisitorCard(System.Guid authcode, int companyid, int userid, string email) {
            return base.Channel.LC_GetVisitorCard(authcode, companyid, userid, email);
        }
        
        public System.IAsyncResult BeginLC_GetVisitorCard(System.Guid authcode, int companyid, int userid, string email, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetVisitorCard(authcode, companyid, userid, email, callback, asyncState);
        }
        
        public string EndLC_GetVisitorCard(System.IAsyncResult result) {
            return base.Channel.EndLC_GetVisitorCard(result);
        }
        
        public string LC_GetVisitorHistory(out int rowcount, System.Guid authcode, int companyid, int userid, System.Guid visitorcardId, int pagesize, int currentpage) {
            return base.Channel.LC_GetVisitorHistory(out rowcount, authcode, companyid, userid, visitorcardId, pagesize, currentpage);
        }
        
        public System.IAsyncResult BeginLC_GetVisitorHistory(System.Guid authcode, int companyid, int userid, System.Guid visitorcardId, int pagesize, int currentpage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetVisitorHistory(authcode, companyid, userid, visitorcardId, pagesize, currentpage, callback, asyncState);
        }
        
        public string EndLC_GetVisitorHistory(out int rowcount, System.IAsyncResult result) {
            return base.Channel.EndLC_GetVisitorHistory(out rowcount, result);
        }
        
        public string LC_GetVisitorChatHistory(out int rowcount, System.Guid authcode, int companyid, int userid, System.Guid visitorcardid, int pagesize, int currentpage) {
            return base.Channel.LC_GetVisitorChatHistory(out rowcount, authcode, companyid, userid, visitorcardid, pagesize, currentpage);
        }
        
        public System.IAsyncResult BeginLC_GetVisitorChatHistory(System.Guid authcode, int companyid, int userid, System.Guid visitorcardid, int pagesize, int currentpage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetVisitorChatHistory(authcode, companyid, userid, visitorcardid, pagesize, currentpage, callback, asyncState);
        }
        
        public string EndLC_GetVisitorChatHistory(out int rowcount, System.IAsyncResult result) {
            return base.Channel.EndLC_GetVisitorChatHistory(out rowcount, result);
        }
        
        public string LC_GetChatHistoryByVisitorAndService(out int gsch_return_count, System.Guid authcode, System.Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage) {
            return base.Channel.LC_GetChatHistoryByVisitorAndService(out gsch_return_count, authcode, visitorcardid, gsch_cid, gsch_uid, gsch_ip, gsch_name, gsch_chatid, gsch_start, gsch_end, gsch_pagesize, gsch_curpage);
        }
        
        public System.IAsyncResult BeginLC_GetChatHistoryByVisitorAndService(System.Guid authcode, System.Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, System.DateTime gsch_start, System.DateTime gsch_end, int gsch_pagesize, int gsch_curpage, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetChatHistoryByVisitorAndService(authcode, visitorcardid, gsch_cid, gsch_uid, gsch_ip, gsch_name, gsch_chatid, gsch_start, gsch_end, gsch_pagesize, gsch_curpage, callback, asyncState);
        }
        
        public string EndLC_GetChatHistoryByVisitorAndService(out int gsch_return_count, System.IAsyncResult result) {
            return base.Channel.EndLC_GetChatHistoryByVisitorAndService(out gsch_return_count, result);
        }
        
        public bool DeleteChatHistory(System.Guid authcode, int companyid, int userid, string condition) {
            return base.Channel.DeleteChatHistory(authcode, companyid, userid, condition);
        }
        
        public System.IAsyncResult BeginDeleteChatHistory(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteChatHistory(authcode, companyid, userid, condition, callback, asyncState);
        }
        
        public bool EndDeleteChatHistory(System.IAsyncResult result) {
            return base.Channel.EndDeleteChatHistory(result);
        }
        
        public bool DeleteOfflineMessage(System.Guid authcode, int companyid, int userid, string condition) {
            return base.Channel.DeleteOfflineMessage(authcode, companyid, userid, condition);
        }
        
        public System.IAsyncResult BeginDeleteOfflineMessage(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteOfflineMessage(authcode, companyid, userid, condition, callback, asyncState);
        }
        
        public bool EndDeleteOfflineMessage(System.IAsyncResult result) {
            return base.Channel.EndDeleteOfflineMessage(result);
        }
        
        public System.Data.DataSet LC_GetChatSessionHistory(System.Guid authcode, int companyid, int userid, string condition) {
            return base.Channel.LC_GetChatSessionHistory(authcode, companyid, userid, condition);
        }
        
        public System.IAsyncResult BeginLC_GetChatSessionHistory(System.Guid authcode, int companyid, int userid, string condition, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLC_GetChatSessionHistory(authcode, companyid, userid, condition, callback, asyncState);
        }
        
        public System.Data.DataSet EndLC_GetChatSessionHistory(System.IAsyncResult result) {
            return base.Channel.EndLC_GetChatSessionHistory(result);
        }
        
        public int DeleteSystemLog(System.Guid authcode, int companyid, int userid, int deltype, string condition) {
            return base.Channel.DeleteSystemLog(authcode, companyid, userid, deltype, condition);
        }
        
        public System.IAsyncResult BeginDeleteSystemLog(System.Guid authcode, int companyid, int userid, int deltype, string condition, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeleteSystemLog(authcode, companyid, userid, deltype, condition, callback, asyncState);
        }
        
        public int EndDeleteSystemLog(System.IAsyncResult result) {
            return base.Channel.EndDeleteSystemLog(result);
        }
    }
}
