-- OF seed: the indices of NSE (2) and BSE (3).
INSERT INTO odin_index VALUES
    (2, 26000, 'NIFTY 50', 24350.55), (2, 26009, 'NIFTY BANK', 52010.20),
    (3, 1, 'SENSEX', 80210.75), (3, 12, 'BSE 100', 25600.40);
