# Texts the mail page (UI104) and the team page (UI035) ask for by the code's own ids.
ROWS = {}
TEXTS = {
    21303: '{0}',            # UI035_TeamMember.GetCampName: a role without a camp
    20590: '剩餘{0}天',      # UI104: the open mail's days left
    210591: '{0}天',         # UI104: a row's days left
    20843: '目前沒有郵件',   # UI104: the tab is empty
    20603: '寄出',           # UI104: the send button
    90003: '請輸入收件人',
    90004: '請輸入內容',
    90005: '內容過長',
}
