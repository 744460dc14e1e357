# The chat's post box (UI103, its phrase page): the eight phrases a click sends (ChatRoomSys.TEXTBOX_START 220054 and
# the seven after it; a player may rewrite each) and the edit button's two labels; the team page's (UI035) recruiting
# lines posted in the team / guild channel (220170 a leader's, 220173 a lone role's), the notice that it (or an invitation) went (20882)
# and the two buttons' labels. Merged into rows.TABLES by the one line at the end of rows.py.
TEXTS = {
    220170: '隊伍招募隊友中，快來加入！', 220173: '尋找隊伍中，歡迎邀請！', 20882: '邀請已發送',
    220175: '隊伍招募', 230913: '公會招募',
    220052: '編輯', 220053: '完成',
    220054: '大家好！', 220055: '一起組隊吧！', 220056: '有人要打副本嗎？', 220057: '謝謝！',
    220058: '請稍等一下。', 220059: '加個好友吧！', 220060: '我先下線了，再見！', 220061: '哈哈哈！',
}
