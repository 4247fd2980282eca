-- Stand-in for the LS platform's own tables that the RL component reads. Safe to run again.
create table if not exists ls_staff (id serial primary key, 证件号 text, 姓名 text);
create table if not exists ls_exception (id serial primary key, time timestamp default now(), location text, message text);
create table if not exists ls_oa01 (component text);
insert into ls_oa01 (component) select 'rl' where not exists (select 1 from ls_oa01 where component = 'rl');
