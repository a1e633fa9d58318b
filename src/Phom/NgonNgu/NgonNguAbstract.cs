/*
 * Holds the game's user-facing text tables in two languages and serves them through properties
 * that each read one fixed slot. A shared NgonNguFactory instance is built during type
 * initialization. Its constructor reads the stored "language" preference and fills the protected
 * string arrays of NgonNguAbstract through either TiengAnh or TiengViet. Callers read text through
 * NgonNguFactory.Instance and the named getters. Because each getter hard-codes an index, both
 * fill methods must keep every array in the same order and length. ResetNgonNgu swaps in a freshly
 * built instance after the preference changes.
 */
using UnityEngine;

namespace Phom.NgonNgu
{
    /// <summary>
    /// The constructor fills the protected tables by calling one of two private fill methods. The
    /// static members expose the shared instance and the lengths of the variable-size tables, so
    /// callers can bound an index before calling GuideChat, LilySexy or Name.
    /// </summary>
    public class NgonNguFactory : NgonNguAbstract
    {
        /// <summary>
        /// Returns the shared instance, building one only if the static field is still null. The
        /// static initializer normally sets the field before this runs. A reference saved earlier
        /// keeps reading the arrays of the instance it points to, even after ResetNgonNgu has
        /// replaced the shared one.
        /// </summary>
        public static NgonNguFactory Instance { get { if (_ngonNgu != null) { return _ngonNgu; } _ngonNgu = new NgonNguFactory(); return _ngonNgu; } }
        /// <summary>
        /// Picks the fill method from the stored "language" value. The string switch is a
        /// case-sensitive exact match, so only "english" selects TiengAnh. "vietnamese" and any
        /// other value, such as "English" with a capital E, end in TiengVietnamese... rather, in
        /// TiengViet.
        /// </summary>
        public NgonNguFactory()
        {
            switch (ZPlayerPrefs.GetString("language"))
            {
                case "english": TiengAnh(); break;
                case "vietnamese": TiengViet(); break;
                // The default arm repeats the vietnamese arm so that an unrecognised value still
                // fills the tables. Without a fill call the getters would dereference null arrays
                // and throw NullReferenceException.
                default: TiengViet(); break;
            }

        }

        /// <summary>
        /// Fills the tables with Vietnamese text. The order of each array is the contract with the
        /// getters in NgonNguAbstract: slot N here must mean the same thing as slot N in TiengAnh.
        /// </summary>
        private void TiengViet()
        {
            // The unit name returned by Currency. The longer messages below spell the unit out
            // themselves rather than reading this field, so changing the unit means editing those
            // strings as well.
            _currency = "Xu";
            // Four slots, read by TienLenName, PhomName, BinhName and Klondike as indices 0 to 3
            // in that order.
            _myAd = new string[]
            {
                 "Tiến Lên Miền Nam" ,
                 "Phỏm - Tá lả" ,
                 "Mậu binh - Binh xập xám" ,
                 "Solitaire - Klondike"
            };

            // Twenty-nine slots, indices 0 to 28, read one each by MauThau through SoChi in
            // declaration order. For example, Thang reads index 23 and SoChi reads index 28, the
            // last slot.
            _typeHand = new string[]
            {
             "Mầu thầu",
            "Đôi",
            "Thú",
            "Xám chi",
            "Sảnh",
            "Thùng",
            "Cù lủ",
            "Tứ quý",
            "Thùng phá sảnh",
            "Rồng cuốn",
            "Sảnh rồng",
            "Đồng màu",
            "5 đôi 1 xám",
            "Lục phé bôn",
            "3 cái thùng",
            "3 cái sảnh",
            "Sập hộ",
            "Sập làng",
            "Xám chi đầu",
            "Cù lủ chi 2",
            "Tứ quý chi 2",
            "Thùng phá sảnh chi 2",
            "Sập 3 chi",
            "Thắng",
            "Thua",
            "Bắt sập",
            "Bắt sập làng",
            "Huề",
            "So chi"
            };

            // Seven slots. Indices 3 and 4 hold the same text but feed two different getters,
            // FadeText_BaiDaAn and FadeText_BaiDaAnPhom, so both entries must stay present. Index
            // 5 feeds NameNotBlank and index 6 feeds PleaseSelectAvatar.
            _fadeText = new string[]
          {
             "Bạn phải chọn quân bài trước",
             "Bật chế độ tự động đánh",
             "Tắt chế độ tự động đánh",
             "Lá bài không hợp lệ" ,
             "Lá bài không hợp lệ" ,
             "Tên không được để trống" ,
             "Hãy chọn 1 ảnh đại diện"
          };

            // Forty-two slots, indices 0 to 41, read by Welcome through IAP. This is the longest
            // index mapping in the file: Purchase reads 33 and NoteDealer reads 34, so inserting a
            // line here moves every later getter onto the wrong text.
            _menuStart = new string[]
            {
             "Chào mừng!\nXin cho chúng tôi biết tên của bạn.",
             "Nhập tên tại đây...",
             "Tiếp",
             "*Lưu ý: Độ dài tên không quá 11 ký tự.",
             "Chọn ảnh đại diện",
             "Bắt đầu",
             "Đã có bản cập nhật",
             "Để sau",
             "Sòng Mậu Binh",
             "Thêm Xu",
             "Xếp Hạng",
             "Cài đặt",
             "Bạn không đủ Xu để vào bàn chơi, hãy chọn lại mức cược nhỏ hơn hoặc kiếm thêm Xu để tiếp tục",
             "Xin chào",
             "Chao xìn",
             "Mình tên Lily, là nhân viên của Sòng Bài. Lily xin hướng dẫn sơ qua về cách chơi để bạn biết nhé.",
             "Chào mừng quay trở lại Sòng Bài!",
             "Âm thanh",
             "Giọng nói",
             "Ngôn ngữ, tên, giọng nói",
             "Báo lỗi và góp ý",
             "Hạng của bạn",
             "Hạng thế giới",
             "Tính năng này yêu cầu kết nối mạng",
             "Tạo bàn",
             "Cấp độ",
             "Mức cược",
             "Kiểu xét",
             "Trên xuống",
             "Dưới lên",
             "Chơi",
             "Chia bài",
             "Xem Video",
             "Đổi Xu",
             "Chia hết 52 lá bài để được nhận lương",
             "Bạn được thưởng",
             "Tiếp tục",
             "Lại",
             "Thoát",
             "Bạn muốn thoát ván bài",
             "Bạn thật sự muốn thoát",
             "Có tiền mua tiên cũng được"
            };

            // Thirteen slots, indices 0 to 12, read by Sorting through NewMatch. Lose reads index
            // 4 and Replace reads index 5; both are lowercase fragments rather than full
            // sentences.
            _play = new string[]
            {
              "Đang xếp",
              "Xếp xong",
              "Binh lủng",
              "Vui lòng xếp lại",
              "đã thua sạch",
              "sẽ vào thay chân",
              "x2 số Xu thắng",
              "Miễn số Xu bị thua",
              "(Bỏ Qua bằng cách chạm vào người Lily)" ,
              "Xếp lại",
              "Xong",
              "Tự động",
              "Chơi tiếp"
            };

            // Eighteen slots, indices 0 to 17, read by Congratulation through FeatureNotAvailable.
            // For example, index 14 feeds Cancel and index 16 feeds SigningIn.
            _notiBoard = new string[] {
            "Chúc mừng",
            "Rất tiếc",
            "Bạn đã thăng lên trình độ",
            "Bạn đã bị giáng xuống trình độ",
            "Lần đầu gia nhập!\n Bạn được tặng",
             "Đang khởi tạo...",
            "Thất bại",
            "Xin hãy thử lại sau 1 phút nữa",
            "Cảnh báo",
            "Lỗi",
            "Video đã bị bỏ qua!\nBạn không được thưởng Xu",
            "Lỗi không xác định!\nKhông hiển thị được video",
            "Đã xem xong",
            "Thông báo",
            "Không",
            "Game sẽ được loading lại để đồng bộ tài khoản Google",
            "Đang đăng nhập...",
            "Tính năng đang hoàn thiện. Xin vui lòng chờ những phiên bản tiếp theo."
            };

            // Eleven entries, and GuideChatCount reports that length. The four identical entries
            // at indices 6 to 9 still count as four separate indices in that total.
            _guideChat = new string[]{
                "Mọi người đang chờ bạn. Hãy bắt đầu trận đấu ngay nào!",
                "Khi hết Xu bạn có thể 'Chia Bài' hoặc 'Xem Video' để kiếm thêm một ít. Nhưng 'Nạp Thẻ' sẽ cho bạn số Xu lớn hơn rất nhiều.",
                "Trong phiên bản sắp tới sẽ có thêm tính năng đánh bài qua mạng giữa những người chơi với nhau.",
                "Càng lên cấp cao, trình độ của người chơi sẽ càng tăng. Bạn hãy cẩn thận nhé!",
                "Nếu có lỗi xảy ra trong quá trình chơi. Bạn hãy vào 'Cài Đặt' rồi 'Báo lỗi' để chúng tôi xử lý.",
                "Hãy cập nhật phiên bản thường xuyên để trải nghiệm những tính năng thú vị mới nhé.",
                "Nếu game hay xin hãy đánh giá 5* cho chúng tôi trên cửa hàng. Chúc bạn chơi game vui vẻ!",
                "Nếu game hay xin hãy đánh giá 5* cho chúng tôi trên cửa hàng. Chúc bạn chơi game vui vẻ!",
                "Nếu game hay xin hãy đánh giá 5* cho chúng tôi trên cửa hàng. Chúc bạn chơi game vui vẻ!",
                "Nếu game hay xin hãy đánh giá 5* cho chúng tôi trên cửa hàng. Chúc bạn chơi game vui vẻ!",
                "Nếu không muốn nghe giọng nói, bạn có thể bật tắt âm giọng nói trong menu Cài Đặt"
            };

            // Two entries, so GuideChatSexCount returns 2 and LilySexy accepts only 0 or 1.
            _sexyLily = new string[]{
                "Đáng ghét quá :>",
                "Thật đáng ghét <3"
            };

            // Eleven entries, read by Level(index) with a zero-based index from 0 to 10. An index
            // of 11 or more throws IndexOutOfRangeException.
            _level = new string[]
            {
              "Tập Chơi",
              "Sơ Cấp",
              "Trung Cấp",
              "Chuyên nghiệp",
              "Lão Luyện",
              "Cao Thủ",
              "Siêu Cao Thủ",
              "Vua Bạc Bịp",
              "Huyền Thoại",
              "Bài Tiên",
              "Thần Bài"
            };

            // Eighty-one entries, so NameCount is 81 and Name accepts 0 to 80. The English list
            // has the same length, so a stored index stays in range after switching language,
            // although it then returns a different name.
            _names = new string[]{
            "Toàn",
            "Khoa",
            "Mai",
            "Thảo",
            "Ngọc",
            "Công",
            "Khánh",
            "Nguyên",
            "Huyền",
            "Bình",
            "Hạnh",
            "Lâm",
            "Đen",
            "Trâm",
            "Hà",
            "Dũng",
            "Hằng",
            "Chiến",
            "Hiền",
            "Trinh",
            "Ngân",
            "Nga",
            "Oanh",
            "Bảo",
            "Quân",
            "Duyên",
            "Minh",
            "Đồng",
            "Giang",
            "Hương",
            "Nguyệt",
            "Sỹ",
            "Hoàng",
            "Ðức",
            "Lan",
            "Khuê",
            "Trung",
            "Hường",
            "Kiệt",
            "Huy",
            "Hoa",
            "Toản",
            "Hưng",
            "Châu",
            "Liên",
            "Long",
            "Thủy",
            "My",
            "Nhi",
            "Vy",
            "Hiếu",
            "Tiến",
            "Dung",
            "Cường",
            "Lý Sỉn",
            "Dương",
            "Nhã",
            "Phú",
            "Quân",
            "Quốc",
            "Tuấn",
            "Đức",
            "Sơn",
            "Hòa",
            "Thanh",
            "Vinh",
            "Tài",
            "Ông Bụt",
            "Hùng",
            "Tuyết",
            "Quang",
            "Trí",
            "Vũ",
            "Nam",
            "Thắng",
            "Tùng",
            "Nhân",
            "Quyên",
            "Bờm",
            "Việt",
            "Billy Kidz"
            };

            // Thirty-three entries, paired one-to-one with _achievementsDescription below.
            // Achievement(id) reads id - 1, so id 1 returns the first title and id 33 returns the
            // last.
            _achievements = new string[]{
                "Độc Cô Cầu Bại - Sơ Nhập Giang Hồ",
                "Độc Cô Cầu Bại - Tranh Đấu Quần Hùng",
                "Độc Cô Cầu Bại - Tung Hoành Thiên Hạ",
                "Độc Cô Cầu Bại - Vạn Vật Vi Nhất",
                "Độc Cô Cầu Bại - Vô Chiêu Thắng Hữu Chiêu",
                "Độc Cô Cầu Bại - Thiên Hạ Đệ Nhất",
                "Nhập Môn Chặt Heo",
                "Nuôi Heo Chuyên Nghiệp",
                "Trùm Tứ Quý",
                "Vua Heo Đỏ",
                "Siêu Nhân Chặt Heo",
                "Thánh Chặt Heo",
                "Đồ Tể",
                "Đánh Bài Vì Đam Mê",
                "Đen Như Quạ",
                "Đen Như Chó Mực",
                "Vua Heo Tộc",
                "Thanh Niên Cần Mẫn",
                "Nhà Kinh Doanh Tài Ba",
                "Làm Giàu Không Khó",
                "Tỷ Phú Đô La",
                "Tiền Nhiều Như Rác",
                "Độc Cô Cầu Thắng - Số Xui",
                "Độc Cô Cầu Thắng - Đen Hơn Quạ",
                "Độc Cô Cầu Thắng - Ngu Người",
                "Độc Cô Cầu Thắng - Hết Thuốc Chữa",
                "Trình Độ Cao",
                "Trăm Trận Trăm Thắng",
                "Bài Thủ Cao Tay",
                "Thiên Biến Vạn Hóa",
                "Cao Thủ Sòng Bạc",
                "Thách Thức Thần Thánh",
                "Không Thể Ngăn Cản"
            };

            // A description for each title above, at the same index; for example, index 6 pairs
            // with the seventh title. The two arrays must stay the same length and order, because
            // AchievementDescription uses the same id as Achievement.
            _achievementsDescription = new string[]{
                "Thành tích về nhất 3 ván liên tiếp",
                "Thành tích về nhất 5 ván liên tiếp",
                "Thành tích về nhất 10 ván liên tiếp",
                "Thành tích về nhất 20 ván liên tiếp",
                "Thành tích về nhất 30 ván liên tiếp",
                "Thành tích về nhất 50 ván liên tiếp",
                "Thành tích chặt đủ 10 con heo",
                "Thành tích chặt đủ 20 con heo",
                "Thành tích chặt đủ 50 con heo",
                "Thành tích chặt đủ 77 con heo",
                "Thành tích chặt đủ 100 con heo",
                "Thành tích chặt đủ 200 con heo",
                "Thành tích chặt đủ 500 con heo",
                "Chứng nhận thanh niên đam mê bài bạc. Chơi hơn 500 phút",
                "Thanh niên số nhọ, bị cóng 2 ván liên tiếp",
                "Về cóng 5 lần liên tiếp",
                "Chặt đủ 10 con heo đen",
                "Chơi 200 ván bài",
                "Nạp Thẻ hoặc thanh toán Visa 20K trở lên để được nhận Xu",
                "Đạt được 100 tỷ Xu",
                "Đạt được 22.000 tỷ Xu",
                "Đạt được 1000 tỷ Xu",
                "Số Xui: Thành tích về bét 3 ván liên tiếp",
                "Đen Hơn Quạ: Thành tích về bét 5 ván liên tiếp",
                "Ngu Người: Thành tích về bét 10 ván liên tiếp",
                "Hết Thuốc Chữa: Thành tích về bét 20 ván liên tiếp",
                "Về Nhất 10 Ván",
                "Về Nhất 100 Ván",
                "Về Nhất 20 Ván",
                "Về Nhất 1000 Ván",
                "Về Nhất 50 Ván",
                "Về Nhất 10,000 Ván",
                "Về Nhất 200 Ván"
            };

            // Eight slots, read in order by PurchasingUnavailable through Unknown near the end of
            // NgonNguAbstract.
            _purchase = new string[]{
                "Tính năng thanh toán hiện không khả dụng",
                "Thanh toán đang chờ xử lý",
                "Sản phẩm không tồn tại",
                "Xác nhận đơn hàng thất bại, vui lòng thử lại sau",
                "Thanh toán đã được hủy bỏ",
                "Thanh toán gặp sự cố, vui lòng thử lại sau",
                "Giao dịch trùng lặp",
                "Lỗi không xác định"
                };
        }

        /// <summary>
        /// Fills the same tables with English text. Every array has the same length as its
        /// TiengViet counterpart, so each getter index resolves in either language.
        /// </summary>
        private void TiengAnh()
        {
            // The English unit name returned by Currency.
            _currency = "Chip";
            // Four slots in the same order as the Vietnamese _myAd.
            _myAd = new string[]
            {
                "Thirteen Card Poker",
                 "Phom Poker" ,
                 "Chinese Poker" ,
                 "Solitaire - Klondike"
            };

            // Twenty-nine slots in the same order as the Vietnamese _typeHand. Indices 16 and 22
            // carry the same English text, but they still feed SapHo and Sap3Chi separately.
            _typeHand = new string[]
            {
            "High Card",
            "Pair" ,
            "Two Pairs" ,
            "Three of a Kind" ,
            "Straight" ,
            "Flush" ,
            "Full House" ,
            "Four of a Kind" ,
            "Straight Flush" ,
            "Grand Dragon" ,
            "Dragon" ,
            "Nice Flush" ,
            "5 pair 1 Three of a Kind" ,
            "Six pairs" ,
            "Three flushes" ,
            "Three straights" ,
            "Scooped" ,
            "Scooped all" ,
            "Three of a Kind in the Front" ,
            "Full House in the Middle" ,
            "Four of a Kind in the Middle" ,
            "Straight Flush in the Middle" ,
            "Scooped" ,
            "Win" ,
            "Lose" ,
            "Scoop" ,
            "Scoop all" ,
            "Equal" ,
            "Next"
            };

            // Seven slots matching the Vietnamese _fadeText index for index.
            _fadeText = new string[]
         {
             "You must select card first",
             "Turn on auto sort",
             "Turn off auto sort",
             "Invalid card" ,
             "Invalid card" ,
             "You must fill in nickname" ,
             "Please select avatar"
         };

            // Forty-two slots. The getter names in NgonNguAbstract set the meaning of each index;
            // for example, index 33 feeds Purchase and index 41 feeds IAP.
            _menuStart = new string[]
            {
             "Welcome!\nPlease fill in your nickname.",
             "Enter here...",
             "Next",
             "*Note: Maximum number of character is 11.",
             "Select avatar",
             "Start",
             "Update Available",
             "Later",
             "Chinese Poker Club",
             "Earn Chip",
             "Leaderboard",
             "Setting",
             "You don't have enough Chip, earn more Chip to continue.",
             "Hello",
             "Hi",
             "I'm Lily, your guide for this casino. Let's go around the casino!",
             "Welcome back!",
             "Sound",
             "Voice",
             "Language, name, avatar",
             "Report Error",
             "My Rank",
             "Top Rank",
             "This feature require internet",
             "Create match",
             "Level",
             "Bet",
             "Type",
             "Top Down",
             "Bottom Up",
             "Play",
             "Dealer",
             "Watch Video",
             "Purchase",
             "You must deal 52 cards to get",
             "You was rewarded",
             "Again",
             "Yes",
             "No",
             "Back to menu",
             "Exit game",
             "Purchase"
            };

            // Thirteen slots. Indices 1 and 10 both read "Done" here, but they feed SortDone and
            // Done respectively.
            _play = new string[]
            {
              "Sorting",
              "Done",
              "Bad arrange",
              "Please rearrange",
              "failure",
              "was replaced",
              "Double Reward",
              "Cheat Zero",
              "(Tap on Lily to skip this)" ,
              "Re-sort",
              "Done",
              "Auto Sort",
              "New Match"
            };
            // Eighteen slots in the same order as the Vietnamese _notiBoard.
            _notiBoard = new string[] {
            "Congratulation",
            "Aww",
            "Level up to",
            "Level down to",
            "For the first time\nYou was rewarded",
             "Loading...",
            "Failed",
            "Please retry after 1 minute",
            "Alert",
            "Error",
            "Video was skipped",
            "Can't show video",
            "Watched",
            "Notification",
            "Cancel",
            "We must reloading scene to syncing Google Game Services",
            "Signing in and loading your progress...",
            "This feature isn't available on this platform. Please try again later!"
            };
            // Eleven entries, so GuideChatCount stays 11 in either language.
            _guideChat = new string[]{
                "Everyone is eagerly waiting for you. Let's start the game!",
                "When you run out of Chips you can either 'Deal the Cards' or 'Watch Video' to earn more.",
                "The next version will have the multiplayer feature.",
                "Higher level, the player's level will increase. Be careful!",
                "If there are errors during the game, go to 'Settings' and then 'Report Error' so we can handle it.",
                "Please update your version regularly to experience exciting new features.",
                "If like game, please rate 5* for us at the store. Wish you happy gaming!",
                "If like game, please rate 5* for us at the store. Wish you happy gaming!",
                "If like game, please rate 5* for us at the store. Wish you happy gaming!",
                "If like game, please rate 5* for us at the store. Wish you happy gaming!",
                "If you do not want to hear voices, you can mute the voice in the Settings menu."
            };

            // Two entries, matching a GuideChatSexCount of 2.
            _sexyLily = new string[]{
                "I love it! :>",
                "So cute! <3"
            };

            // Eleven entries. The trailing comma after the last item adds no element, so Level
            // still accepts 0 to 10.
            _level = new string[]
            {
                "Basic",
                "Beginner",
                "Intermediate",
                "Professional",
                "Expert",
                "Master",
                "Great Master",
                "King of the Gamblers",
                "Legend",
                "Gambling Fairy",
                "God of Gambling",
            };

            // Eighty-one entries, the same count as the Vietnamese list, so NameCount is 81 in
            // both languages.
            _names = new string[]{
                "Noah",
                "Liam",
                "Emma",
                "Olivia",
                "Ava",
                "William",
                "Mason",
                "James",
                "Sophia",
                "Benjamin",
                "Isabella",
                "Jacob",
                "Elijah",
                "Mia",
                "Charlotte",
                "Ethan",
                "Abigail",
                "Alexander",
                "Emily",
                "Harper",
                "Amelia",
                "Evelyn",
                "Elizabeth",
                "Oliver",
                "Daniel",
                "Sofia",
                "Lucas",
                "Matthew",
                "Madison",
                "Avery",
                "Ella",
                "Aiden",
                "Jackson",
                "Logan",
                "Scarlett",
                "Grace",
                "David",
                "Chloe",
                "Joseph",
                "Samuel",
                "Victoria",
                "Henry",
                "Owen",
                "Sebastian",
                "Riley",
                "Gabriel",
                "Aria",
                "Aubrey",
                "Zoey",
                "Penelope",
                "Carter",
                "Jayden",
                "Penelope",
                "John",
                "Luke",
                "Anthony",
                "Lillian",
                "Isaac",
                "Dylan",
                "Wyatt",
                "Andrew",
                "Joshua",
                "Christopher",
                "Grayson",
                "Jack",
                "Julian",
                "Ryan",
                "Jaxon",
                "Levi",
                "Skylar",
                "Nathan",
                "Caleb",
                "Hunter",
                "Christian",
                "Isaiah",
                "Thomas",
                "Aaron",
                "Allison",
                "Lincoln",
                "Charles",
                "Ali"
            };

            // Thirty-three titles in the same slot order as the Vietnamese list, which keeps
            // Achievement(id) valid for ids 1 to 33.
            _achievements = new string[]{
                "Độc Cô Cầu Bại - Sơ Nhập Giang Hồ",
                "Độc Cô Cầu Bại - Tranh Đấu Quần Hùng",
                "Độc Cô Cầu Bại - Tung Hoành Thiên Hạ",
                "Độc Cô Cầu Bại - Vạn Vật Vi Nhất",
                "Độc Cô Cầu Bại - Vô Chiêu Thắng Hữu Chiêu",
                "Độc Cô Cầu Bại - Thiên Hạ Đệ Nhất",
                "Nhập Môn Chặt Heo",
                "Nuôi Heo Chuyên Nghiệp",
                "Trùm Tứ Quý",
                "Vua Heo Đỏ",
                "Siêu Nhân Chặt Heo",
                "Thánh Chặt Heo",
                "Đồ Tể",
                "Đánh Bài Vì Đam Mê",
                "Đen Như Quạ",
                "Đen Như Chó Mực",
                "Vua Heo Tộc",
                "Thanh Niên Cần Mẫn",
                "Nhà Kinh Doanh Tài Ba",
                "Làm Giàu Không Khó",
                "Tỷ Phú Đô La",
                "Tiền Nhiều Như Rác",
                "Độc Cô Cầu Thắng - Số Xui",
                "Độc Cô Cầu Thắng - Đen Hơn Quạ",
                "Độc Cô Cầu Thắng - Ngu Người",
                "Độc Cô Cầu Thắng - Hết Thuốc Chữa",
                "Trình Độ Cao",
                "Trăm Trận Trăm Thắng",
                "Bài Thủ Cao Tay",
                "Thiên Biến Vạn Hóa",
                "Cao Thủ Sòng Bạc",
                "Thách Thức Thần Thánh",
                "Không Thể Ngăn Cản"
                };

            // Thirty-three descriptions, paired by index with the titles above.
            _achievementsDescription = new string[]{
                "Thành tích về nhất 3 ván liên tiếp",
                "Thành tích về nhất 5 ván liên tiếp",
                "Thành tích về nhất 10 ván liên tiếp",
                "Thành tích về nhất 20 ván liên tiếp",
                "Thành tích về nhất 30 ván liên tiếp",
                "Thành tích về nhất 50 ván liên tiếp",
                "Thành tích chặt đủ 10 con heo",
                "Thành tích chặt đủ 20 con heo",
                "Thành tích chặt đủ 50 con heo",
                "Thành tích chặt đủ 77 con heo",
                "Thành tích chặt đủ 100 con heo",
                "Thành tích chặt đủ 200 con heo",
                "Thành tích chặt đủ 500 con heo",
                "Chứng nhận thanh niên đam mê bài bạc. Chơi hơn 500 phút",
                "Thanh niên số nhọ, bị cóng 2 ván liên tiếp",
                "Về cóng 5 lần liên tiếp",
                "Chặt đủ 10 con heo đen",
                "Chơi 200 ván bài",
                "Nạp Thẻ hoặc thanh toán Visa 20K trở lên để được nhận Xu",
                "Đạt được 100 tỷ Xu",
                "Đạt được 22.000 tỷ Xu",
                "Đạt được 1000 tỷ Xu",
                "Số Xui: Thành tích về bét 3 ván liên tiếp",
                "Đen Hơn Quạ: Thành tích về bét 5 ván liên tiếp",
                "Ngu Người: Thành tích về bét 10 ván liên tiếp",
                "Hết Thuốc Chữa: Thành tích về bét 20 ván liên tiếp",
                "Về Nhất 10 Ván",
                "Về Nhất 100 Ván",
                "Về Nhất 20 Ván",
                "Về Nhất 1000 Ván",
                "Về Nhất 50 Ván",
                "Về Nhất 10,000 Ván",
                "Về Nhất 200 Ván"
                };

            // Eight slots. The trailing comma adds no ninth element, so Unknown still reads index
            // 7.
            _purchase = new string[]{
                "The system purchasing feature is unavailable",
                "A purchase was already in progress when a new purchase was requested",
                "The product is not available to purchase on the store",
                "Signature validation of the purchase's receipt failed",
                "The user opted to cancel rather than proceed with the purchase",
                "There was a problem with the payment",
                "A duplicate transaction error when the transaction has already been completed successfully",
                "A catch-all for unrecognized purchase problems",
                };
        }

        /// <summary>
        /// Replaces the shared instance with a newly built one, which reads the "language"
        /// preference again. Store the new value before calling this, or the rebuild picks up the
        /// old one. The previous instance is not modified, so anything still holding it keeps the
        /// old language.
        /// </summary>
        public static void ResetNgonNgu()
        {
            _ngonNgu = new NgonNguFactory();
        }

        /// <summary>
        /// The length of the current instance's _guideChat, which is 11 with either fill method.
        /// Valid GuideChat indices run from 0 to GuideChatCount - 1.
        /// </summary>
        public static int GuideChatCount
        {
            get
            {
                return Instance._guideChat.Length;
            }
        }
        /// <summary>
        /// The length of _sexyLily, 2 in both languages. It bounds the index passed to LilySexy.
        /// </summary>
        public static int GuideChatSexCount
        {
            get
            {
                return Instance._sexyLily.Length;
            }
        }

        /// <summary>
        /// The length of _names, 81 in both languages. Name(NameCount) would read one slot past the
        /// end.
        /// </summary>
        public static int NameCount
        {
            get
            {
                return Instance._names.Length;
            }
        }

        /// <summary>
        /// Built during type initialization, before Instance first reads it, so the preference is
        /// read at that point. Instance returns this object until ResetNgonNgu replaces it.
        /// </summary>
        private static NgonNguFactory _ngonNgu = new NgonNguFactory();
    }

    /// <summary>
    /// Owns the language tables and maps each named property or lookup method to a fixed slot. It
    /// fills nothing itself, so the arrays stay null until a subclass such as NgonNguFactory
    /// assigns them; any getter read before then throws NullReferenceException. An index past the
    /// end of an array throws IndexOutOfRangeException.
    /// </summary>
    public abstract class NgonNguAbstract
    {
        /// <summary>
        /// Reads _fadeText slot 5, although it is declared ahead of the getters for slots 0 to 4.
        /// Only the index matters, not the order in which properties are declared.
        /// </summary>
        public string NameNotBlank
        {
            get
            {
                return _fadeText[5];
            }
        }
        /// <summary>
        /// The getters below read _fadeText slots 0 to 4, one each, in index order.
        /// </summary>
        public string FadeText_ChonQuanBai
        {
            get
            {
                return _fadeText[0];
            }
        }
        public string FadeText_BatTuDong
        {
            get
            {
                return _fadeText[1];
            }
        }
        public string FadeText_TatTuDong
        {
            get
            {
                return _fadeText[2];
            }
        }
        /// <summary>
        /// Reads slot 3. Slot 4, read by the next getter, holds the same text in both languages but
        /// is looked up separately.
        /// </summary>
        public string FadeText_BaiDaAn
        {
            get
            {
                return _fadeText[3];
            }
        }
        public string FadeText_BaiDaAnPhom
        {
            get
            {
                return _fadeText[4];
            }
        }
        /// <summary>
        /// Reads slot 6, the last _fadeText entry.
        /// </summary>
        public string PleaseSelectAvatar
        {
            get
            {
                return _fadeText[6];
            }
        }

        /// <summary>
        /// The _menuStart getters start here and run through indices 0 to 41 in declaration order,
        /// with no gaps.
        /// </summary>
        public string Welcome
        {
            get
            {
                return _menuStart[0];
            }
        }

        public string EnterHere
        {
            get
            {
                return _menuStart[1];
            }
        }
        public string ButtonNext
        {
            get
            {
                return _menuStart[2];
            }
        }
        public string MaximumCharacterName
        {
            get
            {
                return _menuStart[3];
            }
        }
        public string SelectAvatar
        {
            get
            {
                return _menuStart[4];
            }
        }
        public string Start
        {
            get
            {
                return _menuStart[5];
            }
        }
        public string UpdateAvailable
        {
            get
            {
                return _menuStart[6];
            }
        }
        public string Later
        {
            get
            {
                return _menuStart[7];
            }
        }
        public string ClubPoker
        {
            get
            {
                return _menuStart[8];
            }
        }
        public string MakeMoney
        {
            get
            {
                return _menuStart[9];
            }
        }
        public string Leaderboard
        {
            get
            {
                return _menuStart[10];
            }
        }
        public string Setting
        {
            get
            {
                return _menuStart[11];
            }
        }
        /// <summary>
        /// Reads slot 12, a full sentence rather than a short label.
        /// </summary>
        public string DontEnoughChip
        {
            get
            {
                return _menuStart[12];
            }
        }
        public string XinChao
        {
            get
            {
                return _menuStart[13];
            }
        }
        public string Chao
        {
            get
            {
                return _menuStart[14];
            }
        }
        public string FirstMeeting
        {
            get
            {
                return _menuStart[15];
            }
        }
        public string WelcomeBack
        {
            get
            {
                return _menuStart[16];
            }
        }
        public string Sound
        {
            get
            {
                return _menuStart[17];
            }
        }
        public string Voice
        {
            get
            {
                return _menuStart[18];
            }
        }
        public string Language_Name_Avatar
        {
            get
            {
                return _menuStart[19];
            }
        }
        public string ReportError
        {
            get
            {
                return _menuStart[20];
            }
        }
        public string MyRank
        {
            get
            {
                return _menuStart[21];
            }
        }
        public string TopRank
        {
            get
            {
                return _menuStart[22];
            }
        }
        public string MustHaveConnect
        {
            get
            {
                return _menuStart[23];
            }
        }
        public string CreateTable
        {
            get
            {
                return _menuStart[24];
            }
        }
        public string LevelLabel
        {
            get
            {
                return _menuStart[25];
            }
        }
        public string Bet
        {
            get
            {
                return _menuStart[26];
            }
        }
        public string Type
        {
            get
            {
                return _menuStart[27];
            }
        }
        public string Type_TopDown
        {
            get
            {
                return _menuStart[28];
            }
        }
        public string Type_BottomUp
        {
            get
            {
                return _menuStart[29];
            }
        }
        public string Play
        {
            get
            {
                return _menuStart[30];
            }
        }
        public string Dealer
        {
            get
            {
                return _menuStart[31];
            }
        }
        public string WatchVideo
        {
            get
            {
                return _menuStart[32];
            }
        }
        /// <summary>
        /// Reads slot 33. IAP reads slot 41, a separate entry, even where the two texts match.
        /// </summary>
        public string Purchase
        {
            get
            {
                return _menuStart[33];
            }
        }
        public string NoteDealer
        {
            get
            {
                return _menuStart[34];
            }
        }
        public string WasRewarded
        {
            get
            {
                return _menuStart[35];
            }
        }
        public string AgainQuestion
        {
            get
            {
                return _menuStart[36];
            }
        }
        public string Again
        {
            get
            {
                return _menuStart[37];
            }
        }
        public string NoAgain
        {
            get
            {
                return _menuStart[38];
            }
        }
        public string BackToMenu
        {
            get
            {
                return _menuStart[39];
            }
        }
        public string ExitGame
        {
            get
            {
                return _menuStart[40];
            }
        }
        /// <summary>
        /// Reads slot 41, the last _menuStart index. A getter beyond it needs a new entry in both
        /// fill methods, or it throws IndexOutOfRangeException.
        /// </summary>
        public string IAP
        {
            get
            {
                return _menuStart[41];
            }
        }

        /// <summary>
        /// The _play getters, indices 0 to 12 in declaration order.
        /// </summary>
        public string Sorting
        {
            get
            {
                return _play[0];
            }
        }
        public string SortDone
        {
            get
            {
                return _play[1];
            }
        }
        public string BadArrange
        {
            get
            {
                return _play[2];
            }
        }
        public string PleaseRearrange
        {
            get
            {
                return _play[3];
            }
        }
        /// <summary>
        /// Reads _play slot 4, a lowercase fragment in both languages. It is distinct from Thua,
        /// which reads _typeHand[24].
        /// </summary>
        public string Lose
        {
            get
            {
                return _play[4];
            }
        }
        public string Replace
        {
            get
            {
                return _play[5];
            }
        }
        public string DoubleReward
        {
            get
            {
                return _play[6];
            }
        }
        public string Exempt
        {
            get
            {
                return _play[7];
            }
        }
        public string SkipLily
        {
            get
            {
                return _play[8];
            }
        }
        public string ReSort
        {
            get
            {
                return _play[9];
            }
        }
        /// <summary>
        /// Reads slot 10. SortDone reads slot 1, which is a different entry even where the text
        /// matches.
        /// </summary>
        public string Done
        {
            get
            {
                return _play[10];
            }
        }
        public string AutoSort
        {
            get
            {
                return _play[11];
            }
        }
        /// <summary>
        /// Reads slot 12, the last _play index.
        /// </summary>
        public string NewMatch
        {
            get
            {
                return _play[12];
            }
        }

        /// <summary>
        /// The _notiBoard getters, indices 0 to 17 in declaration order.
        /// </summary>
        public string Congratulation
        {
            get
            {
                return _notiBoard[0];
            }
        }

        public string Aww
        {
            get
            {
                return _notiBoard[1];
            }
        }

        public string LevelUp
        {
            get
            {
                return _notiBoard[2];
            }
        }
        public string LevelDown
        {
            get
            {
                return _notiBoard[3];
            }
        }
        public string FirstPlay
        {
            get
            {
                return _notiBoard[4];
            }
        }
        public string Loading
        {
            get
            {
                return _notiBoard[5];
            }
        }
        public string Failed
        {
            get
            {
                return _notiBoard[6];
            }
        }
        public string PleaseRetry
        {
            get
            {
                return _notiBoard[7];
            }
        }
        public string Alert
        {
            get
            {
                return _notiBoard[8];
            }
        }
        public string Error
        {
            get
            {
                return _notiBoard[9];
            }
        }
        public string VideoSkiped
        {
            get
            {
                return _notiBoard[10];
            }
        }
        public string CantShowVideo
        {
            get
            {
                return _notiBoard[11];
            }
        }
        public string Watched
        {
            get
            {
                return _notiBoard[12];
            }
        }
        public string Notification
        {
            get
            {
                return _notiBoard[13];
            }
        }
        public string Cancel
        {
            get
            {
                return _notiBoard[14];
            }
        }
        public string SceneReload
        {
            get
            {
                return _notiBoard[15];
            }
        }
        public string SigningIn
        {
            get
            {
                return _notiBoard[16];
            }
        }
        /// <summary>
        /// Reads slot 17, the last _notiBoard index.
        /// </summary>
        public string FeatureNotAvailable
        {
            get
            {
                return _notiBoard[17];
            }
        }

        /// <summary>
        /// The _typeHand getters, indices 0 to 28 in declaration order, one per slot.
        /// </summary>
        public string MauThau
        {
            get
            {
                return _typeHand[0];
            }
        }


        public string Doi
        {
            get
            {
                return _typeHand[1];
            }
        }


        public string Thu
        {
            get
            {
                return _typeHand[2];
            }
        }


        public string XamChi
        {
            get
            {
                return _typeHand[3];
            }
        }


        public string Sanh
        {
            get
            {
                return _typeHand[4];
            }
        }


        public string Thung
        {
            get
            {
                return _typeHand[5];
            }
        }


        public string CuLu
        {
            get
            {
                return _typeHand[6];
            }
        }


        public string TuQuy
        {
            get
            {
                return _typeHand[7];
            }
        }


        public string ThungPhaSanh
        {
            get
            {
                return _typeHand[8];
            }
        }


        public string RongCuon
        {
            get
            {
                return _typeHand[9];
            }
        }


        public string SanhRong
        {
            get
            {
                return _typeHand[10];
            }
        }


        public string DongMau
        {
            get
            {
                return _typeHand[11];
            }
        }


        public string NamDoi1Sam
        {
            get
            {
                return _typeHand[12];
            }
        }


        public string LucPheBon
        {
            get
            {
                return _typeHand[13];
            }
        }


        public string BaThung
        {
            get
            {
                return _typeHand[14];
            }
        }


        public string BaSanh
        {
            get
            {
                return _typeHand[15];
            }
        }


        /// <summary>
        /// Reads slot 16. Sap3Chi reads slot 22, which carries the same English text but is a
        /// separate entry.
        /// </summary>
        public string SapHo
        {
            get
            {
                return _typeHand[16];
            }
        }


        public string SapLang
        {
            get
            {
                return _typeHand[17];
            }
        }


        public string XamChiDau
        {
            get
            {
                return _typeHand[18];
            }
        }


        public string CuLuChi2
        {
            get
            {
                return _typeHand[19];
            }
        }


        public string TuQuyChi2
        {
            get
            {
                return _typeHand[20];
            }
        }


        public string ThungPhaSanhChi2
        {
            get
            {
                return _typeHand[21];
            }
        }


        public string Sap3Chi
        {
            get
            {
                return _typeHand[22];
            }
        }


        /// <summary>
        /// Reads slot 23. Thang, Thua, Hue and SoChi take outcome words from the same table as the
        /// hand names.
        /// </summary>
        public string Thang
        {
            get
            {
                return _typeHand[23];
            }
        }


        public string Thua
        {
            get
            {
                return _typeHand[24];
            }
        }


        public string BatSap
        {
            get
            {
                return _typeHand[25];
            }
        }

        public string BatSapLang
        {
            get
            {
                return _typeHand[26];
            }
        }
        
        public string Hue
        {
            get
            {
                return _typeHand[27];
            }
        }

        /// <summary>
        /// Reads slot 28, the last _typeHand index.
        /// </summary>
        public string SoChi
        {
            get
            {
                return _typeHand[28];
            }
        }

        /// <summary>
        /// Returns the single unit name held in _currency. It is not an array slot, so there is no
        /// index to keep in step between the fill methods.
        /// </summary>
        public string Currency {
            get{
                return _currency;
            }
        }
          

        /// <summary>
        /// Indices 0 to 3 of _myAd.
        /// </summary>
        public string TienLenName { get { return _myAd[0]; } }
        public string PhomName { get { return _myAd[1]; } }
        public string BinhName { get { return _myAd[2]; } }
        public string Klondike { get { return _myAd[3]; } }

        /// <summary>
        /// Indices 0 to 7 of _purchase, in order; Unknown reads the last slot.
        /// </summary>
        public string PurchasingUnavailable { get{return _purchase[0]; } }
        public string ExistingPurchasePending { get{return _purchase[1]; } }
        public string ProductUnavailable { get{return _purchase[2]; } }
        public string SignatureInvalid { get{return _purchase[3]; } }
        public string UserCancelled { get{return _purchase[4]; } }
        public string PaymentDeclined { get{return _purchase[5]; } }
        public string DuplicateTransaction { get{return _purchase[6]; } }
        public string Unknown { get{return _purchase[7]; } }

        /// <summary>
        /// Returns _sexyLily[index] with no range check. Valid indices are 0 to GuideChatSexCount -
        /// 1; any other value throws IndexOutOfRangeException.
        /// </summary>
        public string LilySexy(int index)
        {
            return _sexyLily[index];
        }
        /// <summary>
        /// A zero-based lookup into _guideChat, bounded by GuideChatCount. For example, index 10
        /// returns the last entry and index 11 throws.
        /// </summary>
        public string GuideChat(int index)
        {
            return _guideChat[index];
        }

        /// <summary>
        /// A zero-based lookup into _level, valid for 0 to 10 in both languages.
        /// </summary>
        public string Level(int index)
        {
            return _level[index];
        }
        /// <summary>
        /// A zero-based lookup into _names, bounded by NameCount, so 0 to 80.
        /// </summary>
        public string Name(int index)
        {
            return _names[index];
        }

        /// <summary>
        /// Unlike the other lookups, id is one-based: Achievement(1) reads slot 0 and
        /// Achievement(33) reads slot 32. An id of 0 becomes index -1 and throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string Achievement(int id)
        {
            return _achievements[id - 1];
        }

        /// <summary>
        /// Uses the same one-based id as Achievement, so a given id returns the description paired
        /// with that title.
        /// </summary>
        public string AchievementDescription(int id)
        {
            return _achievementsDescription[id - 1];
        }

          
        /// <summary>
        /// Tables filled by the subclass. Each getter above hard-codes a slot in one of them, so
        /// their order and length are the contract between the fill methods and the getters.
        /// </summary>
        protected string[] _fadeText;
        protected string[] _makeMoney;
        protected string[] _menuStart;
        protected string[] _play;
        protected string[] _guideChat;
        protected string[] _sexyLily;

        protected string[] _level;
        protected string[] _names;
        protected string[] _notiBoard;

        /// <summary>
        /// Holds the hand and outcome names; it is read only by the fixed-index getters from
        /// MauThau to SoChi.
        /// </summary>
        protected string[] _typeHand;

        protected string[] _myAd;

        /// <summary>
        /// Titles and descriptions are read with the same id - 1 index, so the two arrays must stay
        /// aligned.
        /// </summary>
        protected string[] _achievements;
        protected string[] _achievementsDescription;

        protected string[] _purchase;

        /// <summary>
        /// The unit name returned by Currency, set directly by each fill method.
        /// </summary>
        protected string _currency;

    }
}
