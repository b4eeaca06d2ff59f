/*
 * Plain data holders with public mutable fields and no behavior. Userinfo carries a user's
 * profile, avatar URLs, role, organization details and session id. JsonData has fields shaped like
 * an API reply: name, status code, message, data string, count and token.
 */
using Nakama;
using System.Text.Json;

namespace AIEngineLauncher
{
    public struct Userinfo
    {
        //用户个人信息
        public string id;
        public string nickname;
        public string truename;
        public string title;                // 职称
        public string email;
        public string mobile;
        public string smallAvatar;          // 头像Url
        public string mediumAvatar;
        public string largeAvatar;
        public string roles;                // 角色
        public int orgId;
        public string orgCode;              // 组织代码
        public string orgRight;
        public string sessionId;            // 会话id
    }

    public struct JsonData
    {
        public string apiName;
        public int code;
        public string msg;
        public string data;
        public int count;
        public string token;
    }
}
